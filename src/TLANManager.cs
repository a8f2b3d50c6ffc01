/*
 * Runs the LAN session for a game of up to four seats. It hosts on port 25000, joins a host,
 * advertises and finds hosts through LANDiscovery, and tracks who sits in which seat. Hosts and
 * clients register message handlers that pass game traffic to TLANFunctions, while connection
 * events here fill seats, free them or hand them to the computer. Initialize must run before any
 * networking, since it creates the Functions component, the four seats and the discovery lookup. A
 * client that loses its host either hosts alone before a game or, during one, shows the
 * disconnected window.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class TLANManager : TBehaviour
{
    /// <summary>
    /// After Initialize there are four seats. Their order is the seat order, and the host takes
    /// seat 0.
    /// </summary>
    [SerializeField]
    public List<LANSlot> Slots = new List<LANSlot>();

    public string NickName = string.Empty;

    //Events
    public Action<NetworkMessage> ConnectedToServer;

    public Action<NetworkMessage> FailedToconnectServer;
    public Action<NetworkMessage> DisconnectedFromServer;
    public Action HostInitialized;

    //Classes
    public TLANFunctions Functions;

    public string ServerIP = string.Empty;

    public bool IsServer { get { return NetworkServer.active; } }
    public bool IsClient { get { return NetworkClient.active; } }
    /// <summary>
    /// True only when this device runs a client without also running the server.
    /// </summary>
    public bool IsClientOnly { get { if (!IsServer && IsClient) return true; return false; } }
    /// <summary>
    /// Set outside this class when a game begins and cleared on returning to the menu scene. It
    /// decides whether a lost player's seat goes to the computer or is freed.
    /// </summary>
    public bool IsGameStarted;
    public GameObject LANMessages;
    public LANDiscovery discovery;
    bool connectedToServer;
    public int NumOfPlayerSlots
    {
        get
        {
            // Counts the seats that hold any player, human or AI; seats with PType None are not
            // counted.
            int count = 0;
            foreach (LANSlot s in Slots)
            {
                if (s.PType != PlayerType.None)
                    count += 1;
            }
            return count;
        }
    }
    /// <summary>
    /// Maps a server connection id to the IPv4 form of its address, so a disconnect can find the
    /// seat by IP.
    /// </summary>
    private Dictionary<int, string> connectedIPs = new Dictionary<int, string>();
    /// <summary>
    /// When set, losing the host before a game shows no disconnected toast. It is cleared once
    /// hosting starts or a connection succeeds.
    /// </summary>
    public bool IgnoreDisconnectionCallBack;

    private static TLANManager _instance;
    public static TLANManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TLANManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Only the first instance registers for scene loads and is kept across scenes; a copy that a
    /// reloaded scene brings is destroyed.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // Runs discovery's expiry check every frame while a discovery component exists.
        if(discovery != null)
        {
            discovery.ValidateServerExpiry();
        }
    }

    public void Initialize()
    {
        // Restores the last name typed, or NoName when none was saved.
        NickName = PlayerPrefs.GetString("LastLANName", "NoName");
        Functions = gameObject.AddComponent<TLANFunctions>();
        // Appends four empty seats to whatever the list already holds.
        Slots.Add(new LANSlot());
        Slots.Add(new LANSlot());
        Slots.Add(new LANSlot());
        Slots.Add(new LANSlot());
        discovery = GetComponent<LANDiscovery>();
        Debug.Log("LAN Initialized!");
    }

    public void ResetSlots()
    {
        for (int i = 0; i < Slots.Count; i++)
        {
            // Each seat is replaced by a new empty one rather than cleared, so any reference kept
            // to an old seat still holds its old data.
            Slots[i] = new LANSlot();
        }
    }

    public bool AssignSlot(NetworkConnection connection, string name)
    {
        // First pass: a returning player whose IP matches an AI seat takes that seat back as a
        // remote human. The seat keeps its player object and colour, and the HUD is refreshed.
        for (int i = 0; i < Slots.Count; i++)
        {
            if (Slots[i].PType == PlayerType.AI && Slots[i].IP == GetIP4FormatAddress(connection))
            {
                Slots[i].NickName = name;
                Slots[i].PType = PlayerType.Human;
                Slots[i].Player.Name = name;
                Slots[i].Player.IsRemotePlayer = true;
                Slots[i].Player.Type = PlayerType.Human;
                Game.HudMan.InitPlayerHuds(Slots[i].Player);
                return true;
            }
        }

        // Second pass: otherwise the first empty seat goes to the newcomer. The third constructor
        // argument is false here and true on the host's own seat. Returns false when no seat is
        // empty.
        for (int i = 0; i < Slots.Count; i++)
        {
            if (Slots[i].PType == PlayerType.None)
            {
                Slots[i] = new LANSlot(GetIP4FormatAddress(connection), name, false, PlayerType.Human);
                return true;
            }
        }

        return false;
    }

    public void UnAssignSlot(string ip)
    {
        for (int i = 0; i < Slots.Count; i++)
        {
            // Every seat with that IP is emptied, not only the first one.
            if (Slots[i] != null && Slots[i].IP == ip)
            {
                Slots[i] = new LANSlot();
            }
        }
    }

    public LANSlot GetSlot(string ip)
    {
        // Returns the first seat whose IP matches, or null when none matches.
        foreach (LANSlot s in Slots)
        {
            if (s.IP == ip)
                return s;
        }
        return null;
    }

    public LANSlot GetSlot(PlayerColor color)
    {
        foreach (LANSlot s in Slots)
        {
            if (s.Player != null && s.Player.PColor == color)
                return s;
        }
        return null;
    }

    /// <summary>
    /// Without an own seat the name is still announced and sent. Any exception is only logged;
    /// steps that already ran stay done, so the name may be saved locally but never sent.
    /// </summary>
    public void ChangeName(string name)
    {
        try
        {
            NickName = name;
            PlayerPrefs.SetString("LastLANName", name);
            LANSlot slot = GetSlot(GetLANIpAddress());
            if (slot != null)
                slot.NickName = name;
            discovery.broadcastData = name;
            if (discovery.running && discovery.isServer)
            {
                discovery.StopBroadcast();
                discovery.Initialize();
                discovery.StartAsServer();
            }
            Functions.SendChangeNameRequest(name);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    public UnityEngine.NetworkPlayer[] LANPlayers
    {
        // Reads the legacy Network API's connection list, which is separate from the NetworkServer
        // connections used elsewhere in this class.
        get { return Network.connections; }
    }

    public void CreateHost()
    {
        // Any existing host or client is torn down first, which also empties the seats.
        if (IsServer || IsClient)
        {
            Disconnect();
        }

        // The object is activated before listening, so its Update keeps running the discovery
        // expiry check.
        gameObject.SetActive(true);
        ServerIP = GetLANIpAddress();
        // The host listens on the fixed port 25000.
        bool success = NetworkServer.Listen(25000);
        if (!success)
            TToast.Instance.Show("Failed to create host!");
        else
        {
            // On success the host also joins itself as a local client. It then registers the
            // server handlers and advertises again with the current nickname.
            ClientScene.ConnectLocalServer();
            RegisterServerHandlers();
            if (discovery.running)
                discovery.StopBroadcast();
            discovery.broadcastData = NickName;
            discovery.Initialize();
            discovery.StartAsServer();
            OnHostInitialized();
        }
    }

    public void CreateClient()
    {
        // Drops any session, then creates a client before starting the host search.
        Disconnect();
        new NetworkClient();
        SearchForServers();
    }

    /// <summary>
    /// Disconnect runs before the connect, and the client is taken from allClients[0]. When
    /// Disconnect has shut down an active client, a new one takes its place. During a game the
    /// seats, which hold the players, are kept for the reconnect or for going on with the computer.
    /// </summary>
    public void ConnectToRemoteServer(string ip, int port)
    {
        ServerIP = ip;
        var savedSlots = new List<LANSlot>(Slots);
        Disconnect();
        if (IsGameStarted)
            Slots = savedSlots;
        if (NetworkClient.allClients.Count == 0)
            new NetworkClient();
        NetworkClient client = NetworkClient.allClients[0];
        RegisterClientHandlers(client);
        client.Connect(ip, port);
    }

    public void Disconnect()
    {
        // With this flag cleared, a later disconnect message counts as a failed connect, not as a
        // lost server.
        connectedToServer = false;
        ResetSlots();
        if (discovery.running)
            discovery.StopBroadcast();
        if (NetworkClient.active)
        {
            // Handlers are removed before each disconnect, so this shutdown is not handled as a
            // lost server. The loop ends only when Shutdown has taken each client out of
            // allClients.
            while (NetworkClient.allClients.Count > 0)
            {
                UnregisterClientHandlers(NetworkClient.allClients[0]);
                NetworkClient.allClients[0].Disconnect();
                NetworkClient.allClients[0].Shutdown();
            }
        }
        if (NetworkServer.active)
        {
            NetworkServer.Shutdown();
        }
    }

    public void SearchForServers()
    {
        // Any running broadcast, whether host or client, is stopped before listening as a client.
        if (discovery.running)
            discovery.StopBroadcast();
        discovery.Initialize();
        discovery.StartAsClient();
    }

    public void OnServerListClose()
    {
        if (discovery.running)
            discovery.StopBroadcast();
    }

    void OnHostInitialized()
    {
        if (!IsGameStarted)
        {
            // Before a game, the host takes seat 0 as a human. During a game the existing seats
            // are left as they are.
            Slots[0] = new LANSlot(GetLANIpAddress(), NickName, true, PlayerType.Human);
            IgnoreDisconnectionCallBack = false;
            Debug.Log("Server Initialized: IP > " + GetLANIpAddress());
        }
        if (HostInitialized != null)
            HostInitialized();
    }

    void OnSuccessConnectedToServer(NetworkMessage msg)
    {
        Debug.Log("Connected to server ");
        // Marks the link as live, so a later disconnect counts as a lost server, and asks the host
        // for a seat.
        connectedToServer = true;
        Functions.SendSlotRequest();
        IgnoreDisconnectionCallBack = false;
        if (ConnectedToServer != null)
            ConnectedToServer(msg);
    }

    void OnFailedToConnectServer(NetworkMessage msg)
    {
        TToast.Instance.Show("Could not connect to server!");
        Debug.Log("Could not connect to server: ");
        if (FailedToconnectServer != null)
            FailedToconnectServer(msg);
    }

    void OnClientConnected(NetworkMessage msg)
    {
        Debug.Log("ClientConnected!");
        // When a connection id is reused, the stored address is overwritten.
        if (connectedIPs.ContainsKey(msg.conn.connectionId))
            connectedIPs[msg.conn.connectionId] = GetIP4FormatAddress(msg.conn);
        else
            connectedIPs.Add(msg.conn.connectionId, GetIP4FormatAddress(msg.conn));
    }

    /// <summary>
    /// Throws if the connection id was never recorded. A connection that got no seat leaves nothing
    /// to hand on.
    /// </summary>
    void OnClientDisconnected(NetworkMessage msg)
    {
        string ip = connectedIPs[msg.conn.connectionId];
        LANSlot slot = GetSlot(ip);
        if (slot == null)
            return;

        TToast.Instance.Show(slot.NickName + " has Disconnected!");

        if (IsGameStarted)
        {
            // During a game the seat keeps its colour but passes to the computer, and it is
            // renamed after that colour.
            slot.PType = PlayerType.AI;
            slot.NickName = GameSettings.GetPlayerName(slot.Player.PColor);
            slot.Player.Name = slot.NickName;
            slot.Player.Type = PlayerType.AI;
            Game.HudMan.InitPlayerHuds(slot.Player);
            if (IsServer)
            {
                // Only the host clears the remote flag and sends the new seats to all clients.
                slot.Player.IsRemotePlayer = false;
                Functions.BroadCastAllSlots();
            }
            // The current step is run again for the seat's new owner: a pending throw is commanded
            // again, and a pending pawn choice is asked again.
            if(Game.Stage == GameCycle.WaitForThrow)
            {
                Game.CommandPlayerToPlay();
            }
            else if(Game.Stage == GameCycle.WaitForSelection)
            {
                Game.AskToSelect();
            }
        }
        else if (IsServer)
        {
            // Before a game, the host frees the seat and tells every client.
            UnAssignSlot(ip);
            Functions.BroadCastAllSlots();
        }
    }

    void OnDisconnectFromServer(NetworkMessage msg)
    {
        // A disconnect that arrives before any successful connect is handled as a failed connect.
        if (connectedToServer)
        {
            connectedToServer = false;
            if (!IsGameStarted)
            {
                ResetSlots();
                if (!IgnoreDisconnectionCallBack)
                    TToast.Instance.Show("Disconnected from server!");
                // Before a game, a client that loses its host starts hosting on its own.
                CreateHost();
            }
            else
            {
                TToast.Instance.Show("Disconnected from server!");
                Game.HudMan.ShowserverDisconnectedWindow(true);
            }

            Debug.Log("Disconnected from server!");

            if (DisconnectedFromServer != null)
                DisconnectedFromServer(msg);
        }
        else
        {
            OnFailedToConnectServer(msg);
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == GameConstants.MenuSceneName)
        {
            IsGameStarted = false;
        }
    }

    public void ConvertToserver()
    {
        // The seats are copied because CreateHost's Disconnect empties them, and the copy is put
        // back afterwards. The copy holds the same seat objects.
        var savedSlots = new List<LANSlot>(Slots);
        CreateHost();
        Game.CowryMan.SyncFromServer(false);
        Slots = savedSlots;
        for (int i = 0; i < Slots.Count; i++)
        {
            LANSlot slot = Slots[i];
            // Every filled seat not at this device's IP goes to the computer. NickName is built
            // after PType is set, so it reads "AIPlayer".
            if (slot.IP != GetLANIpAddress() && slot.PType != PlayerType.None)
            {
                slot.PType = PlayerType.AI;
                slot.NickName = slot.PType.ToString() + "Player";
                slot.Player.Name = slot.NickName;
                slot.Player.Type = PlayerType.AI;
                Game.HudMan.InitPlayerHuds(slot.Player);
                slot.Player.IsRemotePlayer = false;
            }
        }
        // The current step is run again, as when a client leaves during a game.
        if (Game.Stage == GameCycle.WaitForThrow)
        {
            Game.CommandPlayerToPlay();
        }
        else if (Game.Stage == GameCycle.WaitForSelection)
        {
            Game.AskToSelect();
        }
    }

    public static string GetLANIpAddress()
    {
        IPHostEntry host;
        string localIP = string.Empty;
        // Returns the first IPv4 address in the DNS entry for the host name, or an empty string
        // when there is none. Which address is picked depends on the order DNS lists them.
        host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (IPAddress ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                localIP = ip.ToString();
                Debug.Log(localIP);
                break;
            }
        }
        return localIP;
    }

    public static string GetLANIpAddress_Exper()
    {
        string adr = string.Empty;

        // Walks all adapters and keeps the last IPv4 unicast address found, logging each adapter
        // and address. Returns an empty string when no adapter has one.
        NetworkInterface[] fNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface adapter in fNetworkInterfaces)
        {
            Debug.Log(adapter.NetworkInterfaceType.ToString());
            Debug.Log(adapter.Name);

            IPInterfaceProperties fIPInterfaceProperties = adapter.GetIPProperties();
            UnicastIPAddressInformationCollection uniCast = fIPInterfaceProperties.UnicastAddresses;
            foreach (UnicastIPAddressInformation uni in uniCast)
            {
                if (uni.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    adr = uni.Address.ToString();
                    Debug.Log(uni.Address.ToString());
                }
            }
        }
        return adr;
    }

    public static string GetIP4FormatAddress(NetworkConnection connection)
    {
        return GetIP4FormatAddress(connection.address);
    }

    public static string GetIP4FormatAddress(string ip)
    {
        // Strips the IPv4-mapped IPv6 prefix, so "::ffff:" followed by an IPv4 address becomes
        // just the IPv4 part; other addresses pass through unchanged. Seats store and compare
        // these stripped forms.
        if (ip.StartsWith("::ffff:"))
        {
            ip = ip.Substring(7);
        }

        return ip;
    }

    #region Handlers
    void RegisterClientHandlers(NetworkClient client)
    {
        // Connect, Disconnect and Error go to this class; every game message goes to Functions,
        // which must exist before this runs.
        client.RegisterHandler(MsgType.Connect, OnSuccessConnectedToServer);
        client.RegisterHandler(MsgType.Disconnect, OnDisconnectFromServer);
        client.RegisterHandler(MsgType.Error, OnFailedToConnectServer);
        client.RegisterHandler(TNetworkMessageIds.AssignSlotId, Functions.OnAssignSlotMessage);
        client.RegisterHandler(TNetworkMessageIds.UnAssignSlotId, Functions.OnUnAssignSlotMessage);
        client.RegisterHandler(TNetworkMessageIds.ChangeNameId, Functions.OnChangeNameMessage);
        client.RegisterHandler(TNetworkMessageIds.StartGameId, Functions.OnStartGameMessage);
        client.RegisterHandler(TNetworkMessageIds.PlayerIdsInfoId, Functions.OnPlayerIDsInfoMessage);
        client.RegisterHandler(TNetworkMessageIds.PawnIDsInfoId, Functions.OnPawnIDsInfoMessage);
        client.RegisterHandler(TNetworkMessageIds.GamePlayInfoId, Functions.OnGamePlayInfoMessage);
        client.RegisterHandler(TNetworkMessageIds.ThrowId, Functions.OnThrowMessage);
        client.RegisterHandler(TNetworkMessageIds.SyncCowryId, Functions.OnSyncCowryMessage);
        client.RegisterHandler(TNetworkMessageIds.ThrowEndId, Functions.OnThrowEndMessage);
        client.RegisterHandler(TNetworkMessageIds.PawnSelectedId, Functions.OnPawnSelectedMessage);
        client.RegisterHandler(TNetworkMessageIds.ReleasePawnWithSCId, Functions.OnReleasePawnWithSCMessage);
        client.RegisterHandler(TNetworkMessageIds.ChatMessageID, Functions.OnChatMessageRecieved);
    }

    void UnregisterClientHandlers(NetworkClient client)
    {
        // Removes the ids the register method adds, so a reused client does not keep old handlers.
        client.UnregisterHandler(MsgType.Connect);
        client.UnregisterHandler(MsgType.Disconnect);
        client.UnregisterHandler(MsgType.Ready);
        client.UnregisterHandler(MsgType.Error);
        client.UnregisterHandler(TNetworkMessageIds.AssignSlotId);
        client.UnregisterHandler(TNetworkMessageIds.UnAssignSlotId);
        client.UnregisterHandler(TNetworkMessageIds.ChangeNameId);
        client.UnregisterHandler(TNetworkMessageIds.StartGameId);
        client.UnregisterHandler(TNetworkMessageIds.PlayerIdsInfoId);
        client.UnregisterHandler(TNetworkMessageIds.PawnIDsInfoId);
        client.UnregisterHandler(TNetworkMessageIds.GamePlayInfoId);
        client.UnregisterHandler(TNetworkMessageIds.ThrowId);
        client.UnregisterHandler(TNetworkMessageIds.SyncCowryId);
        client.UnregisterHandler(TNetworkMessageIds.ThrowEndId);
        client.UnregisterHandler(TNetworkMessageIds.PawnSelectedId);
        client.UnregisterHandler(TNetworkMessageIds.ReleasePawnWithSCId);
        client.UnregisterHandler(TNetworkMessageIds.ChatMessageID);
    }

    void RegisterServerHandlers()
    {
        // Connect and Disconnect come here to track addresses and seats; requests from clients go
        // to Functions.
        NetworkServer.RegisterHandler(MsgType.Connect, OnClientConnected);
        NetworkServer.RegisterHandler(MsgType.Disconnect, OnClientDisconnected);
        NetworkServer.RegisterHandler(TNetworkMessageIds.RequestSlotId, Functions.OnSlotRequestMessage);
        NetworkServer.RegisterHandler(TNetworkMessageIds.ChangeNameId, Functions.OnChangeNameRequestMessage);
        NetworkServer.RegisterHandler(TNetworkMessageIds.GameInfoRequestId, Functions.OnGameInfoRequest);
        NetworkServer.RegisterHandler(TNetworkMessageIds.ThrowId, Functions.OnThrowRequestMessage);
        NetworkServer.RegisterHandler(TNetworkMessageIds.PawnSelectedId, Functions.OnPawnSelectRequestMessage);
        NetworkServer.RegisterHandler(TNetworkMessageIds.ReleasePawnWithSCId, Functions.OnPawnReleaseWithSCRequestMessage);
        NetworkServer.RegisterHandler(TNetworkMessageIds.ChatMessageID, Functions.OnChatMessageRequest);
    }

    void UnregisterServerHandlers()
    {
        // Removes the same ids that RegisterServerHandlers adds.
        NetworkServer.UnregisterHandler(MsgType.Connect);
        NetworkServer.UnregisterHandler(MsgType.Disconnect);
        NetworkServer.UnregisterHandler(TNetworkMessageIds.RequestSlotId);
        NetworkServer.UnregisterHandler(TNetworkMessageIds.ChangeNameId);
        NetworkServer.UnregisterHandler(TNetworkMessageIds.GameInfoRequestId);
        NetworkServer.UnregisterHandler(TNetworkMessageIds.ThrowId);
        NetworkServer.UnregisterHandler(TNetworkMessageIds.PawnSelectedId);
        NetworkServer.UnregisterHandler(TNetworkMessageIds.ReleasePawnWithSCId);
        NetworkServer.UnregisterHandler(TNetworkMessageIds.ChatMessageID);
    }
    #endregion
}
