/*
 * Checks seat handling in the hosting TLANManager and the client's reading of the host's
 * serialised state, inside the running game; each test returns at once when Outside() is true.
 * Seat tests prefill Slots, pass addresses through From to AssignSlot and UnAssignSlot, and read
 * back seat fields and NumOfPlayerSlots. HostMatch leaves a started match with seat 1 taken, which
 * the rejoin and state tests build on. The state test replays the host's info strings through the
 * client handlers, using Message to wrap them.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Networking;
using Xunit;

public class LANSeatTests : GameTest
{
    /// <summary>
    /// Only the address is set, so any remote address can be offered without opening a socket.
    /// </summary>
    static NetworkConnection From(string address) { return new NetworkConnection { address = address }; }

    [Fact]
    public void A_seat_goes_to_the_first_free_place_until_the_table_is_full()
    {
        if (Outside()) return;
        Do("click MenuCanvas/MainPage/Play", "select MenuCanvas/LobbyPage/Mode 1");
        var lan = TLANManager.Instance;
        // Seats 0 and 2 are filled by hand, so the first join must skip seat 0 and land in seat 1.
        lan.Slots[0] = new LANSlot("10.77.0.1", "Host", true, PlayerType.Human);
        lan.Slots[2] = new LANSlot("10.77.0.3", "Bot", false, PlayerType.AI);
        // The address comes in IPv4-mapped IPv6 form; the seat keeps only the plain dotted part.
        Assert.True(lan.AssignSlot(From("::ffff:10.77.0.2"), "Ravi"));
        Assert.Equal("10.77.0.2", lan.Slots[1].IP);
        Assert.Equal(PlayerType.Human, lan.Slots[1].PType);
        Assert.True(lan.AssignSlot(From("10.77.0.4"), "Meera"));
        Assert.Equal("Meera", lan.Slots[3].NickName);
        Assert.Equal(4, lan.NumOfPlayerSlots);
        // With all four seats filled, the AI one included, the fifth request is refused rather
        // than replacing anyone.
        Assert.False(lan.AssignSlot(From("10.77.0.5"), "Late"));
        // A client with no seat connects on the server port; the non-null connection count goes
        // from one to two and back to one after it closes, while the seat count stays four.
        using (var late = new TcpClient(new IPEndPoint(IPAddress.Parse("127.0.0.5"), 0)))
        {
            late.Connect(IPAddress.Loopback, 25000);
            WaitUntil(() => NetworkServer.connections.Count(c => c != null) == 2);
        }
        WaitUntil(() => NetworkServer.connections.Count(c => c != null) == 1);
        Assert.Equal(4, lan.NumOfPlayerSlots);
        Assert.DoesNotContain("Exception", Log.ToString());
    }

    [Fact]
    public void Leaving_frees_every_seat_of_that_address()
    {
        if (Outside()) return;
        var lan = TLANManager.Instance;
        lan.AssignSlot(From("10.77.0.2"), "Ravi");
        lan.AssignSlot(From("10.77.0.3"), "Meera");
        // The same address asks twice; leaving must clear every seat it holds, and the other seat
        // stays at index 1 rather than moving down.
        lan.AssignSlot(From("10.77.0.2"), "Ravi again");
        lan.UnAssignSlot("10.77.0.2");
        Assert.Equal(1, lan.NumOfPlayerSlots);
        Assert.Equal("Meera", lan.Slots[1].NickName);
        Assert.Equal(PlayerType.None, lan.Slots[0].PType);
    }

    /// <summary>A LAN match hosted here, with a second device's seat as its join would leave it.</summary>
    TLANManager HostMatch()
    {
        Do("click MenuCanvas/MainPage/Play", "select MenuCanvas/LobbyPage/Mode 1");
        var lan = TLANManager.Instance;
        lan.AssignSlot(From("10.77.0.2"), "Ravi");
        Do("click MenuCanvas/LobbyPage/Start");
        WaitUntil(() => Game != null && Game.State == GameState.OnGoing);
        return lan;
    }

    [Fact]
    public void A_returning_device_gets_back_the_seat_the_computer_kept_for_it()
    {
        if (Outside()) return;
        var lan = HostMatch();
        var seat = lan.Slots[1];
        // Seat 1 is made computer-played and local, the state a seat is kept in after its device
        // leaves.
        seat.PType = seat.Player.Type = PlayerType.AI;
        seat.Player.IsRemotePlayer = false;
        // A new address takes the next free seat, 2, not the kept one, which stays AI.
        Assert.True(lan.AssignSlot(From("10.77.0.3"), "Meera"));
        Assert.Equal("Meera", lan.Slots[2].NickName);
        Assert.Equal(PlayerType.AI, seat.PType);
        // The kept seat's own address, here in mapped form, gets it back with human types, the
        // remote flag and the new name, and the green HUD shows that name.
        Assert.True(lan.AssignSlot(From("::ffff:10.77.0.2"), "Ravi again"));
        Assert.Equal(new object[] { PlayerType.Human, PlayerType.Human, true, "Ravi again" },
            new object[] { seat.PType, seat.Player.Type, seat.Player.IsRemotePlayer, seat.Player.Name });
        Assert.Contains("text HudManager/PlayerHUDs/Green/Name: Ravi again", Screen());
    }

    static NetworkMessage Message(MessageBase message)
    {
        var writer = new NetworkWriter();
        message.Serialize(writer);
        return new NetworkMessage { reader = new NetworkReader(writer.ToArray()) };
    }

    [Fact]
    public void A_client_reads_the_hosts_game_state_onto_its_own_pawns()
    {
        if (Outside()) return;
        HostMatch();
        TPlayer red = Player(PlayerColor.Red), green = Player(PlayerColor.Green);
        Place(red.Pawns[1], 10);
        Place(green.Pawns[2], 5);
        red.score = 150;
        var game = (LANGame)Game;
        string players = game.GetPlayerIDsInfo(), pawns = game.GetPawnIDsInfo(), state = game.GetSerializedGamePlayInfo();
        var ids = red.Pawns.Concat(green.Pawns).Select(p => p.ID).ToList();
        var all = red.Pawns.Concat(green.Pawns).ToList();
        // Pawn i takes the id of pawn 7 - i, so pawns 0 and 7 trade ids; player ids are then
        // swapped and positions and score reset, so only the captured strings can restore them.
        for (int i = 0; i < all.Count; i++) all[i].ChangeID(ids[all.Count - 1 - i]);
        int redId = red.ID;
        red.ChangeID(green.ID);
        green.ChangeID(redId);
        Place(red.Pawns[1], 0);
        Place(green.Pawns[2], 0);
        red.score = 0;
        var functions = TLANManager.Instance.Functions;
        functions.OnPlayerIDsInfoMessage(Message(new MsgPlayerIDsInfo(players)));
        functions.OnPawnIDsInfoMessage(Message(new MsgPawnIDsInfo(pawns)));
        functions.OnGamePlayInfoMessage(Message(new MsgGamePlayInfo(state)));
        Assert.Equal(ids, all.Select(p => p.ID));
        // Red's pawns are entries 0 to 3 and green's 4 to 7, so 10 at entry 1 and 5 at entry 6 are
        // the places set before the strings were captured.
        Assert.Equal(new[] { 0, 10, 0, 0, 0, 0, 5, 0 }, all.Select(p => p.LocationPathIndex));
        Assert.Equal(150, red.score);
        Assert.Equal(red, Game.WhosTurn);
        // After a pawn takes Pawn.NextID by hand, a newly made pawn and the renumbered one must
        // each still be found by their own id.
        red.Pawns[0].ChangeID(Pawn.NextID);
        var spare = UnityEngine.Object.Instantiate(TAssetMarket.Instance.PawnModels[0]).GetComponent<Pawn>();
        Assert.Same(spare, Pawn.GetByID(spare.ID));
        Assert.Same(red.Pawns[0], Pawn.GetByID(red.Pawns[0].ID));
    }
}
