/*
 * Runs two real host processes, each in its own network namespace, and checks both screens and
 * logs as a match is hosted, found, joined, played and left. Each test builds a fresh Lan in a
 * using block, so the processes, namespaces and data folders are removed even when an assertion
 * fails. Search, Lobby and Match step the devices to the join list, the lobby or the game room.
 * Every wait goes through Lan.Run, which steps both frame loops together and fails with both logs
 * after its time limit.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Two devices over the LAN, each a host process in a network namespace of its own.</summary>
public class LanTests
{
    [Fact]
    public void Choosing_LAN_hosts_and_announces_the_nickname()
    {
        using (var lan = new Lan())
        {
            lan.Search("Asha");
            // The host's log must show its server starting on its own namespace address.
            Assert.Contains("Server Initialized: IP > 10.77.0.1", lan.A.Log);
            Assert.Contains("text MenuCanvas/LobbyPage/Players/Red/Name: Asha", lan.A.Last);
            Assert.Contains("button MenuCanvas/LobbyPage/Join", lan.A.Last);
        }
    }

    [Fact]
    public void Joining_lists_the_hosts_that_announce_and_takes_the_next_seat_in_every_lobby()
    {
        using (var lan = new Lan())
        {
            // NoName skips the rename, so the host is listed under the default nickname.
            lan.Search("NoName");
            // Leaving LAN mode must stop the announcements; realTime makes Run sleep between
            // steps, so the join list, still searching, has time to drop the entry.
            lan.A.Do("select MenuCanvas/LobbyPage/Mode 0");
            lan.Run(() => lan.B.Last.Contains("ServerList/Searching") && !lan.B.Last.Contains("Template(Clone)"), true);
            lan.B.Do("click MenuCanvas/LobbyPage/ServerList/Close", "select MenuCanvas/LobbyPage/Mode 0");
            lan.Lobby();
            foreach (var d in new[] { lan.A, lan.B })
            {
                Assert.Contains("text MenuCanvas/LobbyPage/Players/Red/Name: Asha", d.Last);
                // The joiner takes green, the seat after red, and both lobbies show blue as open;
                // only the host is given Start.
                Assert.Contains("text MenuCanvas/LobbyPage/Players/Blue/Name: Waiting for Player...", d.Last);
            }
            Assert.Contains("button MenuCanvas/LobbyPage/Start", lan.A.Last);
            Assert.DoesNotContain("button MenuCanvas/LobbyPage/Start", lan.B.Last);
        }
    }

    [Fact]
    public void A_new_name_is_kept_shown_in_every_lobby_and_announced()
    {
        using (var lan = new Lan())
        {
            lan.Search("NoName");
            lan.A.Rename("Asha");
            lan.Run(() => lan.B.Last.Contains("ServerList/List/Template(Clone)/Name: Asha"), true);
            lan.B.Do("click MenuCanvas/LobbyPage/ServerList/List/Template(Clone)");
            // Joining before any rename, the joiner is seated under the default nickname.
            lan.Run(() => lan.A.Last.Contains("Players/Green/Name: NoName"));
            lan.B.Rename("Ravi");
            lan.A.Rename("Meera");
            // Renames made in the lobby must reach the other device in both directions.
            lan.Run(() => lan.A.Last.Contains("Players/Green/Name: Ravi") && lan.B.Last.Contains("Players/Red/Name: Meera"));
            lan.B.Quit();
            // Start reuses the device's data folder, so the new process must show the name kept on
            // disk in its own red seat.
            lan.B.Start();
            lan.Run(() => lan.B.Last.Contains("MainPage/Play"));
            lan.B.Do("click MenuCanvas/MainPage/Play", "select MenuCanvas/LobbyPage/Mode 1");
            lan.Run(() => lan.B.Last.Contains("text MenuCanvas/LobbyPage/Players/Red/Name: Ravi"));
        }
    }

    [Fact]
    public void Both_devices_play_the_same_match_to_the_same_board()
    {
        using (var lan = new Lan())
        {
            lan.A.Do("click MenuCanvas/MainPage/Play", "select MenuCanvas/LobbyPage/Mode 1", "click MenuCanvas/LobbyPage/Start");
            lan.Run(() => lan.A.Last.Contains("text CommonCanvas/Toast/Text: Minimum 2 Players required!"));
            lan.Match();
            lan.Run(() => lan.A.Last.Contains("button HudManager/ThrowButton at (0.0, 240.0)"));
            // Only the player whose turn it is is offered the throw.
            Assert.DoesNotContain("ThrowButton at (0.0, 240.0)", lan.B.Last);
            lan.A.Do("click HudManager/ThrowButton");
            lan.Run(() => lan.A.Last.Contains("image HudManager/ResultNumber/Number") && lan.B.Last.Contains("image HudManager/ResultNumber/Number"));
            // Shell lines and the result number must read the same on both devices, so the client
            // shows the host's throw.
            System.Func<Device, string> shells = d => string.Join("\n", Regex.Matches(d.Last, "(shell .*|image HudManager/ResultNumber/Number.*)").Select(m => m.Value));
            Assert.Equal(shells(lan.A), shells(lan.B));
            // Both devices throw and move for their own players for up to 240 seconds, until each
            // shows the match board, which must then agree line for line.
            lan.Play(() => lan.A.Last.Contains("GameFinishedPanel/MatchBoard") && lan.B.Last.Contains("GameFinishedPanel/MatchBoard"), 240);
            System.Func<Device, string> board = d => string.Join("\n", Regex.Matches(d.Last, "(text .*MatchBoard.*|pawn .*)").Select(m => m.Value));
            Assert.Equal(board(lan.A), board(lan.B));
            Assert.Contains("Recieved >>", lan.B.Log);
            // Neither device is ever offered a move for the other device's pawns, whose lines
            // begin with the other nickname.
            Assert.DoesNotMatch("pawn Asha.*can move", lan.B.Log);
            Assert.DoesNotMatch("pawn Ravi.*can move", lan.A.Log);
            Assert.DoesNotContain("Exception", lan.A.Log + lan.B.Log);
            // A release bought on one device must be logged on the other: if the host saw the
            // release button, the client's log is checked, otherwise the host's.
            Assert.Contains("released a pawn", (lan.A.Log.Contains("UnluckyWindow/Release") ? lan.B : lan.A).Log);
        }
    }

    [Fact]
    public void An_emoji_shows_on_both_devices_on_the_senders_player()
    {
        using (var lan = new Lan())
        {
            lan.Match();
            lan.A.Do("click HudManager/ChatButton", "click HudManager/EmojiWindow/Emoji2");
            lan.B.Do("click HudManager/ChatButton", "click HudManager/EmojiWindow/Emoji4");
            // Each emoji must show on the sender's colour on both devices.
            lan.Run(() => new[] { lan.A, lan.B }.All(d => d.Last.Contains("PlayerHUDs/Red/Emoji: Wink") && d.Last.Contains("PlayerHUDs/Green/Emoji: Cry")));
        }
    }

    [Fact]
    public void A_client_that_leaves_is_played_by_the_computer_until_it_comes_back_to_its_seat()
    {
        using (var lan = new Lan())
        {
            lan.Match();
            lan.B.Quit();
            // After the client quits, the host shows green as computer-played with a disconnect
            // toast, and play goes on until green moves as the computer.
            lan.Run(() => lan.A.Last.Contains("image HudManager/PlayerHUDs/Green/Picture: AI") && lan.A.Last.Contains("Ravi has Disconnected!"));
            lan.Play(() => lan.A.Log.Contains("Green Player>>"));
            lan.B.Start();
            lan.Run(() => lan.B.Last.Contains("MainPage/Play"));
            lan.B.Do("click MenuCanvas/MainPage/Play", "select MenuCanvas/LobbyPage/Mode 1", "click MenuCanvas/LobbyPage/Join");
            lan.Run(() => lan.B.Last.Contains("ServerList/List/Template(Clone)"), true);
            lan.B.Do("click MenuCanvas/LobbyPage/ServerList/List/Template(Clone)");
            // The restarted client rejoins through the join list and gets green back as human;
            // play then goes on until the host receives a pawn choice from it.
            lan.Run(() => lan.A.Last.Contains("image HudManager/PlayerHUDs/Green/Picture: Human") && lan.B.Last.Contains("PlayerHUDs/Red/Name: Asha"));
            Assert.Contains("text HudManager/PlayerHUDs/Green/Name: Ravi", lan.A.Last);
            lan.Play(() => lan.A.Log.Contains("Pawn Select Request recieved from client!"));
            Assert.DoesNotContain("Exception", lan.A.Log);
        }
    }

    [Fact]
    public void A_client_that_loses_its_host_can_reconnect_or_go_on_with_the_computer()
    {
        using (var lan = new Lan())
        {
            lan.Match();
            lan.A.Quit();
            lan.Run(() => lan.B.Last.Contains("button HudManager/ServerDisconnectedWindow/Reconnect"));
            Assert.Contains("button HudManager/ServerDisconnectedWindow/ContinueWithAI", lan.B.Last);
            // With the host gone, two reconnect attempts must end in a toast without an exception.
            lan.B.Do("click HudManager/ServerDisconnectedWindow/Reconnect", "click HudManager/ServerDisconnectedWindow/Reconnect");
            lan.Run(() => lan.B.Last.Contains("text CommonCanvas/Toast/Text: Could not connect to server!"));
            Assert.DoesNotContain("Exception", lan.B.Log);
            lan.B.Do("click HudManager/ServerDisconnectedWindow/ContinueWithAI");
            // Going on with the computer turns the host's red seat into an AI that then plays.
            lan.Run(() => lan.B.Last.Contains("image HudManager/PlayerHUDs/Red/Picture: AI"));
            lan.Play(() => lan.B.Log.Contains("AIPlayer>>"));
        }
    }

    [Fact]
    public void A_client_in_the_lobby_that_loses_its_host_hosts_itself()
    {
        using (var lan = new Lan())
        {
            lan.Lobby();
            lan.A.Quit();
            // Left in the lobby, the client starts its own server on its own address and takes red
            // under its own name.
            lan.Run(() => lan.B.Last.Contains("button MenuCanvas/LobbyPage/Join") && lan.B.Last.Contains("Players/Red/Name: Ravi"));
            Assert.Contains("Disconnected from server!", lan.B.Log);
            Assert.Contains("Server Initialized: IP > 10.77.0.2", lan.B.Log);
        }
    }
}
