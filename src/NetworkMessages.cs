/*
 * Implements a LAN game's message protocol on Unity's legacy UNET message API (NetworkClient,
 * NetworkServer, NetworkMessage). Clients send requests through the first entry of
 * NetworkClient.allClients. Server handlers apply each change locally, then relay it either to
 * every client or to every connection except the sender. Client handlers apply the server's
 * messages to the shared LAN slot list and the Game. Slots travel by list index, so every machine
 * needs a slot list of the same length and order. LANSlot holds the data for one lobby seat.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;

public class TLANFunctions : TBehaviour
{
    #region Slot Request
    public void SendSlotRequest()
    {
        Debug.Log("Requesting Slot!");
        var msg = new MsgRequestSlot();
        msg.NickName = LAN.NickName;
        // Always sends on the first registered client, so a client must already exist and be
        // connected when this runs.
        NetworkClient.allClients[0].Send(TNetworkMessageIds.RequestSlotId, msg);
    }

    public void OnSlotRequestMessage(NetworkMessage msg)
    {
        var message = msg.ReadMessage<MsgRequestSlot>();
        Debug.Log("Recived RequestSlot message " + message.NickName);
        // Only a successful assignment triggers a broadcast. If the game is already running, the
        // new connection is also told to start, so a late joiner loads the game scene.
        if(LAN.AssignSlot(msg.conn, message.NickName))
        {
            BroadCastAllSlots();
            if (LAN.IsGameStarted)
            {
                TargetSendStartGame(msg.conn);
            }
        }
    }

    public void BroadCastAllSlots()
    {
        // Sends one message per slot: filled slots as AssignSlot and empty ones as UnAssignSlot,
        // so clients overwrite every index and clear stale entries. For example, 4 slots with 2
        // filled produce 2 assign and 2 unassign messages.
        for(int i = 0; i < LAN.Slots.Count; i++)
        {
            if (LAN.Slots[i].PType != PlayerType.None)
            {
                var assingSlot = new MsgAssignSlot();
                assingSlot.IP = LAN.Slots[i].IP;
                assingSlot.NickName = LAN.Slots[i].NickName;
                assingSlot.IsServer = LAN.Slots[i].IsServer;
                // The player type travels as its enum name and is parsed back with Enum.Parse on
                // the client. A name the client's PlayerType lacks makes the parse throw.
                assingSlot.pType = LAN.Slots[i].PType.ToString();
                assingSlot.index = i;
                NetworkServer.SendToAll(TNetworkMessageIds.AssignSlotId, assingSlot); 
            }
            else
            {
                var unAssignSlot = new MsgUnAssignSlot();
                unAssignSlot.index = i;
                NetworkServer.SendToAll(TNetworkMessageIds.UnAssignSlotId, unAssignSlot);
            }
        }
    }

    public void OnAssignSlotMessage(NetworkMessage msg)
    {
        var slot = msg.ReadMessage<MsgAssignSlot>();
        // The index is used as is, so the client's Slots list must have at least index + 1
        // entries.
        LAN.Slots[slot.index].IP = slot.IP;
        LAN.Slots[slot.index].NickName = slot.NickName;
        LAN.Slots[slot.index].IsServer = slot.IsServer;
        LAN.Slots[slot.index].PType = (PlayerType)Enum.Parse(typeof(PlayerType), slot.pType);

        if (LAN.IsGameStarted)
        {
            // A slot change during a running game makes the client spawn players again.
            Game.SpawnPlayers();
        }
    }

    public void OnUnAssignSlotMessage(NetworkMessage msg)
    {
        var message = msg.ReadMessage<MsgUnAssignSlot>();
        // A fresh LANSlot resets the seat to PlayerType.None with empty strings and drops any
        // Player reference.
        LAN.Slots[message.index] = new LANSlot();
    }

    #endregion

    #region ChangeName
    public void SendChangeNameRequest(string name)
    {
        Debug.Log("Requesting ChangeName to server!");
        var msg = new MsgChangeName();
        // The sender names itself by its LAN IP, and the server and clients find the slot by that
        // IP.
        msg.IP = TLANManager.GetLANIpAddress();
        msg.Name = name;
        NetworkClient.allClients[0].Send(TNetworkMessageIds.ChangeNameId, msg);
    }

    public void OnChangeNameRequestMessage(NetworkMessage msg)
    {
        Debug.Log("Recieved ChangeName Request on server and Broadcasting change name to all clients!");
        var message = msg.ReadMessage<MsgChangeName>();
        var slot = LAN.GetSlot(message.IP);
        // If no slot matches the IP, the server stores nothing but still broadcasts the message
        // below.
        if (slot != null)
            slot.NickName = message.Name;
        // The message goes out unchanged to all clients, the requester included.
        NetworkServer.SendToAll(TNetworkMessageIds.ChangeNameId, message);
    }

    public void OnChangeNameMessage(NetworkMessage msg)
    {
        Debug.Log("Recieved Change Name on this client!");
        var message = msg.ReadMessage<MsgChangeName>();
        var slot = LAN.GetSlot(message.IP);
        if (slot != null)
            slot.NickName = message.Name;
    }
    #endregion

    #region Start Game
    public void BroadCastStartGame()
    {
        // The scene loads and the flag is set only on the first call. Later calls still resend
        // StartGame to all, and the client handler's own guard makes repeats harmless.
        if (!TLANManager.Instance.IsGameStarted)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(GameConstants.GameSceneName);
            LAN.IsGameStarted = true;
        }
        NetworkServer.SendToAll(TNetworkMessageIds.StartGameId, new MsgStartGame());
    }
    public void TargetSendStartGame(NetworkConnection connection)
    {
        // Sends only to the given connection, as used for a client joining a game already in
        // progress.
        NetworkServer.SendToClient(connection.connectionId, TNetworkMessageIds.StartGameId, new MsgStartGame());
    }

    public void OnStartGameMessage(NetworkMessage msg)
    {
        if (!TLANManager.Instance.IsGameStarted)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(GameConstants.GameSceneName);
            LAN.IsGameStarted = true;
        }
    }
    #endregion

    #region GameInfoRequest
    public void SendGameInfoRequest()
    {
        var msg = new MsgGameInfoRequest();
        NetworkClient.allClients[0].Send(TNetworkMessageIds.GameInfoRequestId, msg);
    }

    public void OnGameInfoRequest(NetworkMessage msg)
    {
        // Replies to the requester only, with three messages in this order: player IDs, pawn IDs,
        // then the serialized gameplay state.
        var game = Game as LANGame;
        NetworkServer.SendToClient(msg.conn.connectionId, TNetworkMessageIds.PlayerIdsInfoId, new MsgPlayerIDsInfo(game.GetPlayerIDsInfo()));
        NetworkServer.SendToClient(msg.conn.connectionId, TNetworkMessageIds.PawnIDsInfoId, new MsgPawnIDsInfo(game.GetPawnIDsInfo()));
        NetworkServer.SendToClient(msg.conn.connectionId, TNetworkMessageIds.GamePlayInfoId, new MsgGamePlayInfo(game.GetSerializedGamePlayInfo()));
    }

    public void OnPlayerIDsInfoMessage(NetworkMessage msg)
    {
        var message = msg.ReadMessage<MsgPlayerIDsInfo>();
        string data = message.data;
        // Data is pipe-separated pairs of player color and ID. For example, "|Red|3|Blue|7|" trims
        // to "Red|3|Blue|7" and yields {Red: 3, Blue: 7}. Fields must come in pairs, and a
        // repeated color makes Dictionary.Add throw.
        data = data.Trim(new char[] { '|' });
        var IDs = new Dictionary<string, int>();
        string[] splittedData = data.Split(new char[] { '|' });
        for (int i = 0; i < splittedData.Length; i += 2)
        {
            IDs.Add(splittedData[i], Convert.ToInt32(splittedData[i + 1]));
        }

        foreach (var p in Game.Players)
        {
            // Every local player's color must appear in the data, otherwise the dictionary lookup
            // throws KeyNotFoundException.
            p.ChangeID(IDs[p.PColor.ToString()]);
        }
    }

    public void OnPawnIDsInfoMessage(NetworkMessage msg)
    {
        var message = msg.ReadMessage<MsgPawnIDsInfo>();
        string data = message.data;
        Debug.Log(data);
        // Data is pipe-separated triples of color, pawn index and ID. For example,
        // "Red|0|11|Red|1|12" gives IDs["Red"]["0"] = 11 and IDs["Red"]["1"] = 12.
        data = data.Trim(new char[] { '|' });
        var IDs = new Dictionary<string, Dictionary<string, int>>();
        string[] splittedData = data.Split(new char[] { '|' });
        for (int i = 0; i < splittedData.Length; i += 3)
        {
            if (!IDs.ContainsKey(splittedData[i]))
            {
                IDs.Add(splittedData[i], new Dictionary<string, int>());
            }
            IDs[splittedData[i]].Add(splittedData[i + 1], Convert.ToInt32(splittedData[i + 2]));
        }
        foreach (var p in Game.Players)
        {
            for (int i = 0; i < p.Pawns.Count; i++)
            {
                // Pawns are matched by their position in the player's Pawns list, written as a
                // string key, so both sides must order pawns the same way.
                p.Pawns[i].ChangeID(IDs[p.PColor.ToString()][i.ToString()]);
            }
        }
    }

    #endregion

    #region GamePlayInfo
    public void TargetSendGamePlayInfo(NetworkConnection conn)
    {
        // A null connection is skipped silently.
        if (conn != null)
        {
            var game = Game as LANGame;
            NetworkServer.SendToClient(conn.connectionId, TNetworkMessageIds.GamePlayInfoId, new MsgGamePlayInfo(game.GetSerializedGamePlayInfo()));
        }
    }

    public void OnGamePlayInfoMessage(NetworkMessage msg)
    {
        // With no Game yet, the message is ignored and never read.
        if(Game != null)
        {
            var game = Game as LANGame;
            var message = msg.ReadMessage<MsgGamePlayInfo>();
            game.DeserializeGamePlayInfo(message.data);
            
        }
    }
    #endregion

    #region Throw Request
    public void SendThrowRequest()
    {
        NetworkClient.allClients[0].Send(TNetworkMessageIds.ThrowId, new MsgThrow());
    }

    public void OnThrowRequestMessage(NetworkMessage msg)
    {
        // The server performs the throw itself, then relays it to every other connection. Null
        // entries in NetworkServer.connections are skipped.
        Game.Throw();
        foreach (var c in NetworkServer.connections)
        {
            if (c != null && c.connectionId != msg.conn.connectionId)
            {
                NetworkServer.SendToClient(c.connectionId, TNetworkMessageIds.ThrowId, new MsgThrow()); 
            }
        }
    }
    #endregion

    #region Throw
    public void SendThrow()
    {
        // Used when the server starts a throw, so every client receives it.
        NetworkServer.SendToAll(TNetworkMessageIds.ThrowId, new MsgThrow());
    }

    public void OnThrowMessage(NetworkMessage msg)
    {
        Game.Throw();
    }
    #endregion

    #region Cowry
    public void BroadcastSyncCowries()
    {
        // One message object is refilled and sent for each cowry in turn. Sends are unreliable, so
        // updates may be lost, but each one carries a full position and rotation, so the next one
        // replaces it.
        var message = new MsgSyncCowry();
        for (int i = 0; i < Game.CowryMan.Cowries.Count; i++)
        {
            message.position = Game.CowryMan.Cowries[i].transform.position;
            message.rotation = Game.CowryMan.Cowries[i].transform.rotation;
            message.index = i;
            NetworkServer.SendUnreliableToAll(TNetworkMessageIds.SyncCowryId, message);
        }
    }

    public void OnSyncCowryMessage(NetworkMessage msg)
    {
        var message = msg.ReadMessage<MsgSyncCowry>();
        // The index must exist in the client's cowry list, which assumes both sides have the same
        // cowry count.
        Game.CowryMan.Cowries[message.index].transform.position = message.position;
        Game.CowryMan.Cowries[message.index].transform.rotation = message.rotation;
    }
    #endregion

    #region Throw End
    public void BroadCastTriggerThrowEnd(int result)
    {
        Debug.Log("Broadcasting Throw End!");
        var msg = new MsgThrowEnd();
        msg.result = result;
        NetworkServer.SendToAll(TNetworkMessageIds.ThrowEndId, msg);
    }

    public void OnThrowEndMessage(NetworkMessage msg)
    {
        Debug.Log("Recieved Throw End!");
        var message = msg.ReadMessage<MsgThrowEnd>();
        // The throw result is decided by the server, and clients end the throw with that value
        // instead of their own.
        Game.CowryMan.EndThrowWithResult(message.result);
    }
    #endregion

    #region Select Pawn
    public void SendPawnSelectRequest(Pawn pawn)
    {
        Debug.Log("Sending Pawn Select Request to server!");
        var msg = new MsgPawnSelected();
        // Sends the pawn's index within its owner's Pawns list. The receiver resolves it against
        // Game.WhosTurn, so the pawn must belong to the player whose turn it is on both sides.
        msg.index = pawn.Player.Pawns.IndexOf(pawn);
        NetworkClient.allClients[0].Send(TNetworkMessageIds.PawnSelectedId, msg);
    }

    public void OnPawnSelectRequestMessage(NetworkMessage msg)
    {
        Debug.Log("Pawn Select Request recieved from client!");
        Debug.Log("Sending Pawn Selected to other clients!");
        var message = msg.ReadMessage<MsgPawnSelected>();
        // The server applies the selection first, then forwards the same message to every
        // connection except the requester.
        Game.PawnSelected(Game.WhosTurn.Pawns[message.index]);

        foreach (var c in NetworkServer.connections)
        {
            if (c != null && c.connectionId != msg.conn.connectionId)
            {
                NetworkServer.SendToClient(c.connectionId, TNetworkMessageIds.PawnSelectedId, message);
            }
        }
    }

    public void BroadcastPawnSelected(Pawn pawn)
    {
        Debug.Log("Broadcasting Pawn Select Request to all clients!");
        var msg = new MsgPawnSelected();
        msg.index = pawn.Player.Pawns.IndexOf(pawn);
        NetworkServer.SendToAll(TNetworkMessageIds.PawnSelectedId, msg);
    }

    public void OnPawnSelectedMessage(NetworkMessage msg)
    {
        Debug.Log("Pawn Select message recieved!");
        var message = msg.ReadMessage<MsgPawnSelected>();
        Game.PawnSelected(Game.WhosTurn.Pawns[message.index]);
    }
    #endregion

    #region Pawn and Reward
    public void SendPawnReleaseWithSCRequest(int ID)
    {
        var msg = new MsgReleasePawnWithSC();
        msg.id = ID;
        NetworkClient.allClients[0].Send(TNetworkMessageIds.ReleasePawnWithSCId, msg);
    }

    public void OnPawnReleaseWithSCRequestMessage(NetworkMessage msg)
    {
        var message = msg.ReadMessage<MsgReleasePawnWithSC>();
        // The pawn is found by its numeric ID. This relies on IDs agreeing across machines, which
        // the pawn ID info message sets on clients.
        var pawn = Pawn.GetByID(message.id);
        pawn.Player.ReleasePawn(pawn);
        // The server shows the toast too, and every client receiving the relay below does the
        // same.
        TToast.Instance.Show(pawn.Player.Name + " released a pawn with reward video!");

        foreach (var c in NetworkServer.connections)
        {
            if (c != null && c.connectionId != msg.conn.connectionId)
            {
                NetworkServer.SendToClient(c.connectionId, TNetworkMessageIds.ReleasePawnWithSCId, message);
            }
        }
    }

    public void BroadCastReleasePawnWithSC(int ID)
    {
        var msg = new MsgReleasePawnWithSC();
        msg.id = ID;
        NetworkServer.SendToAll(TNetworkMessageIds.ReleasePawnWithSCId, msg);
    }

    public void OnReleasePawnWithSCMessage(NetworkMessage msg)
    {
        var message = msg.ReadMessage<MsgReleasePawnWithSC>();
        var pawn = Pawn.GetByID(message.id);
        pawn.Player.ReleasePawn(pawn);
        TToast.Instance.Show(pawn.Player.Name + " released a pawn with reward video!");
    }
    #endregion

    #region Chat Message
    public void SendChatMessageRequest(int index, int playerID)
    {
        var msg = new MsgChatMessage();
        msg.index = index;
        msg.playerID = playerID;
        NetworkClient.allClients[0].Send(TNetworkMessageIds.ChatMessageID, msg);
    }

    public void OnChatMessageRequest(NetworkMessage msg)
    {
        var message = msg.ReadMessage<MsgChatMessage>();
        // The server shows the emoji locally, then broadcasts to all clients, the requester
        // included.
        HudManager.Instance.ShowEmoji(message.index, message.playerID);
        BroadcastChatMessage(message.index, message.playerID);
    }

    public void BroadcastChatMessage(int index, int playerID)
    {
        var msg = new MsgChatMessage();
        msg.index = index;
        msg.playerID = playerID;
        NetworkServer.SendToAll(TNetworkMessageIds.ChatMessageID, msg);
    }

    public void OnChatMessageRecieved(NetworkMessage msg)
    {
        var message = msg.ReadMessage<MsgChatMessage>();
        HudManager.Instance.ShowEmoji(message.index, message.playerID);
    }
    #endregion
}

/// <summary>
/// One lobby seat. An empty seat is marked by PType None, and the default constructor builds
/// exactly that state.
/// </summary>
[System.Serializable]
public class LANSlot
{
    public string IP;
    public string NickName;
    public bool IsServer;
    public PlayerType PType;
    /// <summary>
    /// Neither constructor sets Player, and no slot message carries it, so it holds only what local
    /// code assigns.
    /// </summary>
    public TPlayer Player;

    public LANSlot()
    {
        IP = string.Empty;
        NickName = string.Empty;
        IsServer = false;
        PType = PlayerType.None;
    }

    public LANSlot(string ip, string nickName, bool isServer, PlayerType type)
    {
        IP = ip;
        NickName = nickName;
        IsServer = isServer;
        PType = type;
    }

    /// <summary>
    /// Returns the first slot flagged IsServer in TLANManager's list, or null if none is flagged.
    /// </summary>
    public static LANSlot ServerSlot()
    {
        foreach (var slot in TLANManager.Instance.Slots)
        {
            if (slot.IsServer)
            {
                return slot;
            }
        }
        return null;
    }
}
