/*
 * Drives the menus and the match HUD by clicking named UI paths through Do, and plays short
 * scripted matches. Results are then checked in the text Log and the Screen() dump: sign-in,
 * achievements, the leaderboard, Facebook, rewarded ads and analytics. Tests using Outside(starts:
 * 2) run across two starts and branch on Phase. Phase 1 is the later start and relies on what the
 * earlier one left behind.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
    /// <summary>
    /// Signed-in names, the leaderboard entry and the Facebook login are all expected to carry the
    /// machine's user name.
    /// </summary>
    static readonly string User = Environment.UserName;

    /// <summary>
    /// Escapes the line so that dots and brackets match literally, and counts its non-overlapping
    /// occurrences across the whole log.
    /// </summary>
    int Count(string line) { return Regex.Matches(Log.ToString(), Regex.Escape(line)).Count; }

    void SignInFromMenu() { Do("click MenuCanvas/MainPage/GooglePlay", "click MenuCanvas/SignInPrompt/SignIn"); }

    /// <summary>Red, with three pawns home, captures on Green's last square and comes home.</summary>
    void WinWithACapture()
    {
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
        TPlayer red = Player(PlayerColor.Red), green = Player(PlayerColor.Green);
        NearlyHome(red, 40);
        Place(green.Pawns[3], 48);
        // Red's kills already include three green pawns, and Red starts at 1700 points. After the
        // win, the leaderboard expects 2050.
        red.KilledPawns.AddRange(green.Pawns.Take(3));
        red.score = 1700;
        foreach (int result in new[] { 2, 4, 3 })
        {
            Throw(result);
            Move(red.Pawns[3]);
        }
        Assert.Equal(GameState.Completed, Game.State);
    }

    [Fact]
    public void Achievements_and_the_high_score_reach_the_service_and_its_screens()
    {
        if (Outside()) return;
        SignInFromMenu();
        WinWithACapture();
        // The sign-in before the match means no prompt appears after its captures.
        Assert.DoesNotContain("SigninPrompt", Screen());
        Do("click HudManager/GameFinishedPanel/Menu", "click MenuCanvas/MainPage/GooglePlay");
        Do("click MenuCanvas/GooglePlayWindow/Achievements", "click MenuCanvas/GooglePlayWindow/Leaderboards");
        // Unlocked achievements are logged with 100, and incremental ones with their step count,
        // such as 205 for 100000_MILE.
        foreach (var id in new[] { "FIRST_KILLER", "TASTE_OF_WIN", "LAST_MINUTE_CURSE", "IMMORTAL", "SPARE_NO_ONE" })
            Assert.Contains("  ACHIEVEMENT_ID_" + id + " 100", Log.ToString());
        foreach (var id in new[] { "CENTURY_KILLER 1", "SOLO_TEN 1", "2K_THUNDER 1", "100000_MILE 205" })
            Assert.Contains("  ACHIEVEMENT_ID_" + id, Log.ToString());
        Assert.Contains("  YOUR_LEADERBOARD_ID " + User + " 2050", Log.ToString());
    }

    [Fact]
    public void Achievements_kept_while_signed_out_are_sent_once_after_sign_in()
    {
        if (Outside()) return;
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
        TPlayer red = Player(PlayerColor.Red), green = Player(PlayerColor.Green);
        Place(red.Pawns[0], 2);
        Place(green.Pawns[0], Square(red, 4));
        Place(green.Pawns[1], Square(red, 6));
        Throw(2);
        Move(red.Pawns[0]);
        // While signed out, the first capture raises the in-game sign-in prompt. Once it is
        // closed, a second capture does not raise it again, and nothing is sent.
        Assert.Contains("button HudManager/SigninPrompt/SignIn", Screen());
        Do("click HudManager/SigninPrompt/Close");
        Throw(2);
        Move(red.Pawns[0]);
        Assert.DoesNotContain("SigninPrompt", Screen());
        Assert.Equal(0, Count("Play Games: achievement"));
        Do("click HudManager/Exit", "click HudManager/ExitWindow/Menu");
        SignInFromMenu();
        Do("click MenuCanvas/MainPage/GooglePlay", "click MenuCanvas/GooglePlayWindow/SignOut");
        SignInFromMenu();
        // The first sign-in sends what was kept while signed out: FIRST_KILLER once and
        // CENTURY_KILLER with 2 for the two captures. Signing out and in again sends nothing more,
        // so the total stays at 2.
        Assert.Equal(1, Count("Play Games: achievement ACHIEVEMENT_ID_FIRST_KILLER = 100"));
        Assert.Equal(1, Count("Play Games: achievement ACHIEVEMENT_ID_CENTURY_KILLER = 2"));
        Assert.Equal(2, Count("Play Games: achievement"));
    }

    [Fact]
    public void Sign_in_and_out_from_the_menu_and_the_game_and_again_at_the_next_start()
    {
        if (Outside(starts: 2)) return;
        var profile = TProfileData.Instance;
        // The first start ends signed in after adding 5 silver cowries, so this start expects the
        // user already signed in with 15, while Guest shows 10.
        if (Phase == 1)
        {
            Assert.Contains("Play Games: signed in as " + User, Log.ToString());
            Assert.Equal(new object[] { User, 15 }, new object[] { profile.LastLoggedinUser, profile.SilverCowries });
            Do("click MenuCanvas/MainPage/GooglePlay", "click MenuCanvas/GooglePlayWindow/SignOut");
            Assert.Equal(new object[] { "Guest", 10 }, new object[] { profile.LastLoggedinUser, profile.SilverCowries });
            SignInFromMenu();
            Assert.Equal(new object[] { User, 15 }, new object[] { profile.LastLoggedinUser, profile.SilverCowries });
            return;
        }
        SignInFromMenu();
        Assert.Equal(User, profile.LastLoggedinUser);
        Assert.Contains("Analytics: Social network=Google, action=SignIn", Log.ToString());
        Do("click MenuCanvas/MainPage/GooglePlay", "click MenuCanvas/GooglePlayWindow/SignOut");
        Assert.Equal("Guest", profile.LastLoggedinUser);
        Do("click MenuCanvas/MainPage/GooglePlay");
        Assert.Contains("button MenuCanvas/SignInPrompt/SignIn", Screen());
        Do("click MenuCanvas/SignInPrompt/Close");
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
        // Shown directly so the in-match prompt can be tested without a capture.
        Game.HudMan.ShowSigninPrompt();
        Do("click HudManager/SigninPrompt/SignIn");
        Assert.Equal(User, profile.LastLoggedinUser);
        profile.UpdateSilverCowries(5);
    }

    [Fact]
    public void Facebook_likes_the_page_and_rewards_a_share_and_an_invite()
    {
        if (Outside()) return;
        var profile = TProfileData.Instance;
        Do("click MenuCanvas/MainPage/Facebook", "click MenuCanvas/FacebookWindow/Like");
        Assert.Contains("OpenURL: https://www.facebook.com/000000000000000", Log.ToString());
        // Set only around one Share click. The login fails with a message and no exception, and
        // the next click logs in normally.
        Environment.SetEnvironmentVariable("FB_LOGIN_CANCEL", "1");
        Do("click MenuCanvas/FacebookWindow/Share");
        Environment.SetEnvironmentVariable("FB_LOGIN_CANCEL", null);
        Assert.Contains("Login Failed!", Log.ToString());
        Assert.DoesNotContain("Exception", Log.ToString());
        Do("click MenuCanvas/FacebookWindow/Share");
        Assert.Contains("Facebook: logged in as " + User, Log.ToString());
        // The share and then the invite each add 2 silver cowries in this run.
        Assert.Equal(12, profile.SilverCowries);
        Do("click MenuCanvas/FacebookWindow/Invite");
        Assert.Equal(14, profile.SilverCowries);
        Do("click MenuCanvas/FacebookWindow/Close");
        // With the Facebook service removed, the menu button only shows a toast and the window
        // stays closed.
        TAPIManager.Instance.FBook = null;
        Do("click MenuCanvas/MainPage/Facebook");
        Assert.Contains("text CommonCanvas/Toast/Text: Facebook service is not available!", Screen());
        Assert.DoesNotContain("MenuCanvas/FacebookWindow", Screen());
    }

    [Fact]
    public void The_reward_video_releases_a_pawn_of_the_unlucky_player_and_says_when_none_is_loaded()
    {
        if (Outside(starts: 2)) return;
        // The first start ends by setting ADS_NO_FILL. This later start clears it and expects the
        // failure toast instead of a video.
        if (Phase == 1) Environment.SetEnvironmentVariable("ADS_NO_FILL", null);
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
        TPlayer red = Player(PlayerColor.Red), green = Player(PlayerColor.Green);
        foreach (int result in new[] { 1, 1, 2, 2, 3 }) Throw(result);
        // After these five throws the unlucky window is on screen, and what it offers acts on
        // Red's pawns.
        Do("click HudManager/UnluckyWindow/Video");
        if (Phase == 1)
        {
            Assert.Contains("text CommonCanvas/Toast/Text: Unable to download Reward video!", Screen());
            Assert.DoesNotContain(red.Pawns, p => p.IsRealeased);
            return;
        }
        Assert.Contains("Ads: rewarded video played", Log.ToString());
        WaitUntil(() => red.State == PlayerState.Idle);
        // A watched video releases exactly one red pawn, onto index 1, and none of Green's.
        Assert.Equal(1, red.Pawns[0].LocationPathIndex);
        Assert.Equal(1, red.Pawns.Count(p => p.IsRealeased));
        Assert.DoesNotContain(green.Pawns, p => p.IsRealeased);
        Environment.SetEnvironmentVariable("ADS_NO_FILL", "1");
    }

    [Fact]
    public void Every_analytics_event_and_social_action_is_one_line()
    {
        if (Outside()) return;
        Do("click MenuCanvas/MainPage/Facebook", "click MenuCanvas/FacebookWindow/Like", "click MenuCanvas/FacebookWindow/Close");
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
        foreach (int result in new[] { 1, 1, 2, 2, 3 }) Throw(result);
        Do("click HudManager/UnluckyWindow/Release");
        Throw(1);
        var red = Player(PlayerColor.Red);
        // With Red's other pawns at 49, pawn 0 moving 46 + 3 = 49 completes Red and ends the
        // match.
        foreach (var pawn in red.Pawns.Skip(1)) Place(pawn, 49);
        Place(red.Pawns[0], 46);
        Throw(3);
        Move(red.Pawns[0]);
        // Each event, from the page like through the release and the win to completion, must be
        // logged exactly once.
        foreach (var line in new[] { "Social network=Facebook, action=LikePage", "GamePlay action=GameStarted", "GamePlay action=ReleasedPawnWithSC",
            "Achievement action=Unlocked, label=TasteOfWin", "Achievement action=Incremented, label=SoloTen", "GamePlay action=GameCompleted" })
            Assert.Equal(1, Count("Analytics: " + line));
    }
}
