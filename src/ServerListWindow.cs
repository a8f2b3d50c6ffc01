/*
 * Shows the LAN games found by discovery as a list of cloned template rows, one per server IP.
 * Enabling the window clears old rows, subscribes to the discovery add, remove and update events,
 * then builds rows from the servers discovery already knows. Disabling clears the rows and
 * unsubscribes. AddServerItem is the shared path for building, adding and updating rows.
 */
using System.Collections.Generic;

using UnityEngine.UI;

using UnityEngine;



public class ServerListWindow : GameUI

{

	public GameObject Template;



	public Transform templateRoot;



	public GameObject SearchDisplay;



	/// <summary>
	/// Rows keyed by server IP; a second report for the same IP relabels the existing row instead
	/// of adding one.
	/// </summary>
	Dictionary<string, ServerListItem> servers = new Dictionary<string, ServerListItem>();





	public TLANManager LAN {get{return  TLANManager.Instance;}}



	void OnEnable()

	{

		ClearServers();

        LAN.discovery.ServerAdded += OnServerAdded;

        LAN.discovery.ServerRemoved += OnServerRemoved;

        LAN.discovery.ServerUpdated += OnServerUpdated;

		// Rows are built after subscribing, and AddServerItem skips IPs already present, so a
		// server reported in between still gets only one row.
		AddServers();

	}



	void OnDisable()

	{

		ClearServers();

		LAN.discovery.ServerAdded -= OnServerAdded;

        LAN.discovery.ServerRemoved -= OnServerRemoved;

        LAN.discovery.ServerUpdated -= OnServerUpdated;

	}



	void ClearServers()

	{

		foreach(var item in servers)

		{

			Destroy(item.Value.gameObject);

		}



		servers.Clear();



		SearchDisplay.SetActive(true);

	}



	void AddServers()

	{

		foreach(var entry in LAN.discovery.servers)

		{

			AddServerItem(entry.Value.ip,entry.Value.data);

		}

		if(servers.Count > 0)

		{

			SearchDisplay.SetActive(false);

		}

	}



	void AddServerItem(string ip, string data)

	{

		if(!servers.ContainsKey(ip))

		{

			GameObject row = Instantiate<GameObject>(Template);

			row.SetActive(true);

			row.transform.SetParent(templateRoot);

			row.transform.localScale = Vector3.one;

			ServerListItem item = row.GetComponent<ServerListItem>();

			item.serverName.text = data;

			item.ip = ip;



			servers.Add(ip,item);

		}

		else

		{

			servers[ip].ip = ip;

			servers[ip].serverName.text = data;

		}

	}



	public void OnServerAdded(string ip, string data)

	{

		AddServerItem(ip,data);

		SearchDisplay.SetActive(false);

	}



	public void OnServerRemoved(string ip, string data)

	{

		if(servers.ContainsKey(ip))

		{

			Destroy(servers[ip].gameObject);

			servers.Remove(ip);



			// The searching indicator comes back only when the last row is removed; a removal for
			// an unknown IP changes nothing.
			if(servers.Count == 0)

			{

				SearchDisplay.SetActive(true);

			}

		}

	}



	public void OnServerUpdated(string ip, string data)

	{

		AddServerItem(ip,data);

	}

}
