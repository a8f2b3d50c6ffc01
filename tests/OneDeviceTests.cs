/*
 * Drives the game on one device inside the host through GameTest helpers: startup, lobby seat
 * rules, turn play, finishing and ranking, the unlucky window, saving and resuming, the career
 * profile and settings. Each test returns at once when Outside() is true. Those that pass a number
 * of starts branch on Phase, and later phases check what earlier ones left in the saved game or
 * profile.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OneDeviceTests : GameTest
{
    [Fact]
    public void The_start_initialises_the_managers_and_opens_the_menu()
    {
        if (Outside()) return;
        Assert.True(GameSettings.Is_GameManager_Initialized && GameSettings.Is_API_Initialized);
        Assert.Contains("Level loaded! Menu", Log.ToString());
        Assert.Contains("button MenuCanvas/MainPage/Play", Screen());
        // Loading the startup scene again must return to the menu and still leave a single
        // CommonUIManager.
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameConstants.Initializers);
        Host.Wait(1.5f);
        Assert.Contains("button MenuCanvas/MainPage/Play", Screen());
        Assert.Single(Object.FindObjectsOfType(typeof(CommonUIManager)));
    }

    [Fact]
    public void The_lobby_swaps_and_turns_seats_and_refuses_a_start_without_two_players_or_a_human()
    {
        if (Outside()) return;
        const string seats = "MenuCanvas/LobbyPage/Players/";
        Do("click MenuCanvas/MainPage/Play", "click " + seats + "Green/Swap");
        Assert.Contains("image " + seats + "Green/Type: Human", Screen());
        MenuManager.Instance.ShowPage("LobbyPage");
        Assert.Contains("button MenuCanvas/LobbyPage/Start", Screen());
        // Turning off green, blue and yellow leaves red alone, so Start is refused for want of two
        // players.
        Do("click " + seats + "Green/Active", "click " + seats + "Blue/Active", "click " + seats + "Yellow/Active");
        Assert.Contains("text " + seats + "Green/Name: Not Playing", Screen());
        Assert.Equal(PlayerType.None, GameSettings.Green.Type);
        Do("click MenuCanvas/LobbyPage/Start");
        Assert.Contains("text CommonCanvas/Toast/Text: Minimum 2 players required!", Screen());
        // Green comes back as AI and red is swapped, so two players remain but none is human, and
        // the second rule refuses the start.
        Do("click " + seats + "Green/Active", "click " + seats + "Red/Swap", "click MenuCanvas/LobbyPage/Start");
        Assert.Equal(PlayerType.AI, GameSettings.Green.Type);
        Assert.Contains("text CommonCanvas/Toast/Text: At least 1 human player required!", Screen());
        // A second later the lobby is still open: a refusal does not leave the page.
        Host.Wait(1);
        Assert.Contains("button MenuCanvas/LobbyPage/Start", Screen());
    }

    [Fact]
    public void A_match_on_one_device_goes_turn_by_turn()
    {
        if (Outside()) return;
        StartMatch(PlayerType.Human, PlayerType.AI, PlayerType.None, PlayerType.None);
        TPlayer red = Player(PlayerColor.Red), green = Player(PlayerColor.Green);
        WaitUntil(() => Screen().Contains("button HudManager/ThrowButton at (0.0, 240.0)"));
        Throw(4);
        Assert.Contains("image HudManager/ResultNumber/Number: 4", Screen());
        Assert.Contains("pawn Red Player/Pawn(Clone)[0]: square 49, step 0, can move", Screen());
        // One throw of 4 is used in two moves here: the pawn goes to path index 1, then 3.
        Move(red.Pawns[0]);
        Assert.Equal(1, red.Pawns[0].LocationPathIndex);
        Move(red.Pawns[0]);
        Assert.Equal(3, red.Pawns[0].LocationPathIndex);
        Throw(2);
        // Tapping pawn 1 leaves red still Thinking; moving pawn 0 with the throw of 2 then takes
        // it from 3 to 5.
        Do("tap " + PathOf(red.Pawns[1]));
        Assert.Equal(PlayerState.Thinking, red.State);
        Move(red.Pawns[0]);
        Assert.Equal(5, red.Pawns[0].LocationPathIndex);
        WaitUntil(() => Game.WhosTurn == green);
        // Green is computer-played, so its throw is set to 8; by red's next throw a green pawn
        // must be released.
        Game.CowryMan.SetThrowWithResult(8);
        WaitUntil(() => Screen().Contains("text HudManager/WhosTurn/Message: Green's Turn"));
        WaitUntil(() => GameObject.Find("Floor").GetComponent<Renderer>().sharedMaterial.color.g == 1f);
        WaitUntil(() => Game.WhosTurn == red && Game.Stage == GameCycle.WaitForThrow);
        Assert.Contains(green.Pawns, p => p.IsRealeased);
    }

    [Fact]
    public void Players_finish_in_turn_and_the_match_board_ranks_them()
    {
        if (Outside()) return;
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.Human, PlayerType.None);
        foreach (var color in new[] { PlayerColor.Red, PlayerColor.Green })
        {
            var player = Player(color);
            // For red, then green, a throw of 2 finishes pawn 3 from NearlyHome's position 47 and
            // plays the liberation effect; red's Continue hands the turn on.
            NearlyHome(player, 47);
            Throw(2);
            Move(player.Pawns[3]);
            Assert.True(player.Pawns[3].IsCompleted);
            Assert.True(Game.HudMan.liberation.Effect.gameObject.activeSelf);
            if (color == PlayerColor.Red) Do("click HudManager/PlayerFinishedPanel/Continue");
        }
        var red = Player(PlayerColor.Red);
        // Red, first, ends on 200 + 200 = 400 and green, second, on 200 + 100 = 300; blue, who
        // never finished, ranks third.
        Assert.Equal(1, red.Rank);
        Assert.Equal(200 + 200, red.score);
        Assert.Equal(2, Player(PlayerColor.Green).Rank);
        Assert.Equal(200 + 100, Player(PlayerColor.Green).score);
        Assert.Equal(3, Player(PlayerColor.Blue).Rank);
        var screen = Screen();
        Assert.True(screen.IndexOf("MatchBoard/Red/Rank: 1") < screen.IndexOf("MatchBoard/Green/Rank: 2"));
        Assert.True(screen.IndexOf("MatchBoard/Green/Rank: 2") < screen.IndexOf("MatchBoard/Blue/Rank: 3"));
        Assert.Contains("text HudManager/GameFinishedPanel/MatchBoard/Red/Score: 400", screen);
        // A finished match leaves no saved game, and Replay must start a new Game object.
        Assert.False(File.Exists(SavedGame));
        var finished = Game;
        Do("click HudManager/GameFinishedPanel/Replay");
        WaitUntil(() => Game != null && Game != finished && Game.State == GameState.OnGoing);
    }

    [Fact]
    public void The_finish_panel_offers_to_continue_or_end()
    {
        if (Outside()) return;
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.Human, PlayerType.None);
        var red = Player(PlayerColor.Red);
        NearlyHome(red, 48);
        Throw(1);
        Move(red.Pawns[3]);
        Assert.Contains("text HudManager/PlayerFinishedPanel/Text: Red Player finished game!", Screen());
        Do("click HudManager/PlayerFinishedPanel/Continue");
        // Continue after a player finishes passes the turn to green; ending the game then offers
        // the way back to the menu.
        Assert.Equal(Player(PlayerColor.Green), Game.WhosTurn);
        Do("click HudManager/EndGameButton");
        Assert.Contains("button HudManager/GameFinishedPanel/Menu", Screen());
        Do("click HudManager/GameFinishedPanel/Menu");
        Host.Wait(0.5f);
        Assert.Contains("button MenuCanvas/MainPage/Play", Screen());
    }

    [Fact]
    public void The_unlucky_window_comes_on_the_third_empty_throw_and_sells_a_release_for_two_cowries()
    {
        if (Outside()) return;
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
        var red = Player(PlayerColor.Red);
        // Four throws of 1, 1, 2 and 2 bring no window; the throw of 3 opens it with a balance of
        // 10.
        foreach (int result in new[] { 1, 1, 2, 2 }) Throw(result);
        Assert.DoesNotContain("HudManager/UnluckyWindow", Screen());
        Throw(3);
        Assert.Contains("text HudManager/UnluckyWindow/Balance: 10", Screen());
        var profile = TProfileData.Instance;
        // 10 - 9 leaves 1, too few for a release, so the balance and the pawn are unchanged; after
        // +1 the release costs 2, leaving 0, and frees pawn 0.
        profile.UpdateSilverCowries(-9);
        Do("click HudManager/UnluckyWindow/Release");
        Assert.Equal(1, profile.SilverCowries);
        Assert.False(red.Pawns[0].IsRealeased);
        profile.UpdateSilverCowries(1);
        Do("click HudManager/UnluckyWindow/Release");
        Assert.Equal(0, profile.SilverCowries);
        Assert.True(red.Pawns[0].IsRealeased);
        Assert.DoesNotContain("HudManager/UnluckyWindow", Screen());
    }

    [Fact]
    public void A_game_saves_each_loop_and_resumes_after_a_new_start()
    {
        if (Outside(starts: 3)) return;
        // Phase 0 plays a throw of 4 as two moves, to index 1 and then 3, and a throw of 1 to
        // index 4, leaving a saved game.
        if (Phase == 0)
        {
            StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
            var pawn = Player(PlayerColor.Red).Pawns[0];
            Throw(4);
            Move(pawn);
            Move(pawn);
            Throw(1);
            Move(pawn);
            Assert.True(File.Exists(SavedGame));
            return;
        }
        Do("click MenuCanvas/MainPage/Play");
        Assert.Contains("text MenuCanvas/SavedGamePrompt/Title", Screen());
        // Phase 2 sees the save made by phase 1's new match; its version field is changed, so
        // loading is refused and the file deleted.
        if (Phase == 2)
        {
            File.WriteAllText(SavedGame, File.ReadAllText(SavedGame).Replace("\"version\":\"1\"", "\"version\":\"0\""));
            Do("click MenuCanvas/SavedGamePrompt/Load");
            Assert.Contains("text CommonCanvas/Toast/Text: Cant load game! It was saved with different version.", Screen());
            Assert.False(File.Exists(SavedGame));
            return;
        }
        Do("click MenuCanvas/SavedGamePrompt/Load");
        // Phase 1 loads the save: red pawn 0 is back at index 4, shown as square 6, step 4, and
        // green is waiting to throw.
        WaitUntil(() => Game != null && Game.State == GameState.OnGoing && Game.WhosTurn.PColor == PlayerColor.Green);
        Assert.Equal(4, Player(PlayerColor.Red).Pawns[0].LocationPathIndex);
        Assert.Contains("pawn Red Player/Pawn(Clone)[0]: square 6, step 4", Screen());
        Assert.Equal(GameCycle.WaitForThrow, Game.Stage);
        Do("click HudManager/Exit", "click HudManager/ExitWindow/Menu", "wait 0.5");
        // A new match starts from zero instead of the save and writes a save of its own for phase
        // 2.
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
        Assert.All(Game.Players.SelectMany(p => p.Pawns), p => Assert.Equal(0, p.LocationPathIndex));
        Assert.True(File.Exists(SavedGame));
    }

    [Fact]
    public void The_profile_keeps_the_career_across_starts()
    {
        if (Outside(starts: 2)) return;
        var profile = TProfileData.Instance;
        if (Phase == 0)
        {
            // Phase 0 shares, then plays a match where green's pawn 0 sits on red's square 47 and
            // red's two throws of 2 give one kill and the win.
            Do("click MenuCanvas/MainPage/Facebook", "click MenuCanvas/FacebookWindow/Share", "click MenuCanvas/FacebookWindow/Close");
            StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
            var red = Player(PlayerColor.Red);
            NearlyHome(red, 45);
            Place(Player(PlayerColor.Green).Pawns[0], Square(red, 47));
            Throw(2);
            Move(red.Pawns[3]);
            Throw(2);
            Move(red.Pawns[3]);
            Assert.Equal(GameState.Completed, Game.State);
        }
        // Checked in both phases, so the career score, kills, games, wins and silver cowries must
        // all survive the restart unchanged.
        Assert.Equal(new[] { 50 + 200 + 100, 1, 1, 1, 12 },
            new[] { profile.CareerScore, profile.CareerKills, profile.GamesPlayed, profile.GamesWon, profile.SilverCowries });
    }

    [Fact]
    public void Settings_reach_every_audio_source_and_the_menus_open()
    {
        if (Outside()) return;
        Do("click MenuCanvas/MainPage/Settings", "slide CommonCanvas/Settings/Music 0.5", "slide CommonCanvas/Settings/Sound 0.3");
        // Volumes set from the menu must reach the menu music and the effects player.
        Assert.Equal(0.5f, MenuManager.Instance.Music.volume);
        Assert.Equal(0.3f, TGameManager.Instance.sfxPlayer.GetComponent<AudioSource>().volume);
        Do("click CommonCanvas/Settings/Rate", "click CommonCanvas/Rating/Rate");
        // The rating link is the last logged URL; the main menu's Interface button must open a
        // different store page, ending in .Interface.
        string rating = Log.ToString().Split('\n').Last(l => l.StartsWith("OpenURL: "));
        Assert.StartsWith("OpenURL: market://details?id=", rating);
        Assert.DoesNotContain("Interface", rating);
        Do("click MenuCanvas/MainPage/Interface");
        Assert.EndsWith(".Interface", Log.ToString().Split('\n').Last(l => l.StartsWith("OpenURL: market://details?id=")));
        Do("click MenuCanvas/MainPage/Help", "click MenuCanvas/MainPage/Credits");
        Assert.Contains("text CommonCanvas/Help/Text", Screen());
        Assert.Contains("text CommonCanvas/Credits/Text", Screen());
        Do("click MenuCanvas/MainPage/Exit", "click MenuCanvas/ExitWindow/No");
        Assert.DoesNotContain("MenuCanvas/ExitWindow", Screen());
        StartMatch(PlayerType.Human, PlayerType.AI, PlayerType.None, PlayerType.None);
        // The match's music starts from the volume set in the menu, and sliders in the match reach
        // its music and the liberation effect's sound.
        Assert.Equal(0.5f, Game.HudMan.Music.volume);
        Do("slide CommonCanvas/Settings/Music 0.8", "slide CommonCanvas/Settings/Sound 0.6");
        Assert.Equal(0.8f, Game.HudMan.Music.volume);
        Assert.Equal(0.6f, Game.HudMan.liberation.sfx.volume);
        // Escape opens the exit window, and Yes asks the engine to quit.
        Do("key Escape");
        Assert.Contains("button HudManager/ExitWindow/Yes", Screen());
        Do("click HudManager/ExitWindow/Yes");
        Assert.True(Engine.QuitRequested);
    }
}
