/*
 * Tracks LAN servers heard through Unity's NetworkDiscovery broadcasts, keyed by sender address,
 * and raises added, updated and removed callbacks for them. Each received broadcast refreshes or
 * creates an entry. ValidateServerExpiry drops entries whose last broadcast is older than
 * serverExpairyTime; nothing in this class calls it, so it has to be invoked repeatedly while
 * listening. While enabled, the class subscribes its own logging handlers to the three callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class LANDiscovery : NetworkDiscovery
{
    public System.Action<string, string> ServerAdded;
    public System.Action<string, string> ServerRemoved;
    public System.Action<string, string> ServerUpdated;
    /// <summary>
    /// Keyed by the broadcast's fromAddress; the LANServerData stored here is changed in place when
    /// a known address broadcasts again.
    /// </summary>
    public Dictionary<string, LANServerData> servers = new Dictionary<string, LANServerData>();
    public float serverExpairyTime = 3f;

    /// <summary>
    /// Entries are removed after the loop because removing from a Dictionary while enumerating it
    /// throws. ServerRemoved fires before removal, so handlers can still read servers[key].
    /// Example: with an expiry of 3, an entry last seen at 10 expires once Time.time exceeds 13.
    /// </summary>
    public void ValidateServerExpiry()
    {
        if (!running) return;
        List<string> expired = new List<string>();
        foreach(KeyValuePair<string, LANServerData> pair in servers)
        {
            if ((Time.time - pair.Value.lastDiscoveredTime) > serverExpairyTime)
            {
                if (ServerRemoved != null)
                    ServerRemoved(pair.Key, pair.Value.data);
                
                expired.Add(pair.Key);
            }
        }

        foreach (string s in expired)
            servers.Remove(s);

        expired.Clear();
    }

    void OnEnable()
    {
        ServerAdded     += OnServerAdded;
        ServerRemoved   += OnServerRemoved;
        ServerUpdated   += OnServerUpdated;
    }
    void OnDisable()
    {
        ServerAdded     -= OnServerAdded;
        ServerRemoved   -= OnServerRemoved;
        ServerUpdated   -= OnServerUpdated;
    }

    public override void OnReceivedBroadcast(string fromAddress, string data)
    {
        base.OnReceivedBroadcast(fromAddress, data);
        if (servers.ContainsKey(fromAddress))
        {
            servers[fromAddress].lastDiscoveredTime = Time.time;
            // ServerUpdated fires only when the payload text changes; a repeated identical
            // broadcast just refreshes the timestamp.
            if (data != servers[fromAddress].data)
            {
                servers[fromAddress].data = data;

                if (ServerUpdated != null)
                    ServerUpdated(fromAddress, data);
            }
        }
        else
        {
            servers.Add(fromAddress, new LANServerData(fromAddress, data, Time.time));
            if (ServerAdded != null)
                ServerAdded(fromAddress, data);
        }
    }


    public void OnServerAdded(string ip, string data)
    {
        Debug.Log("New server found! " + servers[ip].data);
    }

    public void OnServerRemoved(string ip, string data)
    {
        Debug.Log("Server gone! " + servers[ip].data);
    }
    public void OnServerUpdated(string ip, string data)
    {
        Debug.Log("Server updated! " + servers[ip].data);
    }
}

public class LANServerData
{
    public string ip = String.Empty;
    public string data = String.Empty;
    public float lastDiscoveredTime = 0f;

    public LANServerData(string serverIp, string serverData, float time)
    {
        ip = serverIp;
        data = serverData;
        lastDiscoveredTime = time;
    }
}
