using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in a fresh load of the game's assemblies, so it starts the program afresh through
/// the host, as a new process would, and drives it with the host's input commands; the frame loop is
/// stepped without sleeping. A test begins with <c>if (Outside()) return;</c>.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameHost Host;
    protected StringWriter Log;
    protected string Data;
    protected int Phase;
    TextWriter console;

    /// <summary>
    /// Outside the fresh load: runs the calling test there, once for each start of the program that
    /// it asks for (Phase counts them, the data folder stays), and returns true. Inside: starts the game.
    /// </summary>
    protected bool Outside(int starts = 1, [CallerMemberName] string test = null)
    {
        if (AssemblyLoadContext.GetLoadContext(GetType().Assembly) != AssemblyLoadContext.Default)
        {
            console = Console.Out;
            Start();
            return false;
        }
        string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        try
        {
            for (int phase = 0; phase < starts; phase++) RunFresh(test, data, phase);
        }
        finally
        {
            if (Directory.Exists(data)) Directory.Delete(data, true);
        }
        return true;
    }

    void RunFresh(string test, string data, int phase)
    {
        var context = new FreshLoad();
        var fresh = (IDisposable)Activator.CreateInstance(context.LoadFromAssemblyPath(GetType().Assembly.Location).GetType(GetType().FullName));
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        fresh.GetType().BaseType.GetField("Data", flags).SetValue(fresh, data);
        fresh.GetType().BaseType.GetField("Phase", flags).SetValue(fresh, phase);
        try
        {
            fresh.GetType().GetMethod(test).Invoke(fresh, null);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            fresh.Dispose();
        }
    }

    /// <summary>A start of the program on the test's data folder; the menu is open when it returns.</summary>
    protected void Start()
    {
        Log = new StringWriter();
        Console.SetOut(Log);
        Host = new GameHost(Data);
        Host.Wait(1.5f);
    }

    public void Dispose()
    {
        if (Host == null) return;
        Host.Shutdown();
        Console.SetOut(console);
    }

    protected string Do(params string[] commands) { return string.Concat(commands.Select(Host.Do)); }
    protected static string Screen() { return GameHost.Screen(); }
    protected static TGame Game { get { return TGame.Instance; } }
    protected static TPlayer Player(PlayerColor color) { return Game.Players.First(p => p.PColor == color); }

    /// <summary>Steps frames until the condition holds; fails after the given seconds of game time.</summary>
    protected void WaitUntil(Func<bool> condition, float seconds = 120)
    {
        for (float t = 0; !condition(); t += GameHost.FrameTime)
        {
            Assert.True(t < seconds, "timed out; log:\n" + Tail());
            Host.Step();
        }
    }

    protected string Tail() { var s = Log.ToString(); return s.Substring(Math.Max(0, s.Length - 3000)); }

    /// <summary>From the menu: the lobby with the given seats (Human, AI or None from Red to Yellow), then Start.</summary>
    protected void StartMatch(params PlayerType[] seats)
    {
        Do("click MenuCanvas/MainPage/Play");
        if (Screen().Contains("MenuCanvas/SavedGamePrompt")) Do("click MenuCanvas/SavedGamePrompt/New");
        string[] colors = { "Red", "Green", "Blue", "Yellow" };
        for (int i = 0; i < 4; i++)
        {
            var row = "MenuCanvas/LobbyPage/Players/" + colors[i] + "/";
            if (Selection(i).Type == PlayerType.None && seats[i] != PlayerType.None) Do("click " + row + "Active");
            if (Selection(i).Type != PlayerType.None && seats[i] == PlayerType.None) Do("click " + row + "Active");
            if (Selection(i).Type != seats[i] && seats[i] != PlayerType.None) Do("click " + row + "Swap");
        }
        Do("click MenuCanvas/LobbyPage/Start");
        WaitUntil(() => Game != null && Game.State == GameState.OnGoing);
    }

    static PlayerSelections Selection(int i) { return new[] { GameSettings.Red, GameSettings.Green, GameSettings.Blue, GameSettings.Yellow }[i]; }

    /// <summary>Waits for the local human's throw button, forces the shells' result, and throws.</summary>
    protected void Throw(int result)
    {
        WaitUntil(() => Game.Stage == GameCycle.WaitForThrow && Game.WhosTurn.Type == PlayerType.Human && !Game.WhosTurn.IsRemotePlayer);
        Game.CowryMan.SetThrowWithResult(result);
        Do("click HudManager/ThrowButton");
        WaitUntil(() => Game.CowryMan.State == CowryState.Hidden);
        Host.Wait(1f);
    }

    protected string PathOf(Pawn pawn) { return pawn.Player.Name + "/Pawn(Clone)[" + pawn.Player.Pawns.IndexOf(pawn) + "]"; }

    /// <summary>Taps the pawn and waits until its move, and any celebration, is over.</summary>
    protected void Move(Pawn pawn)
    {
        Do("tap " + PathOf(pawn));
        WaitUntil(() => pawn.Player.State != PlayerState.Traveling && pawn.Player.State != PlayerState.Presentation);
        Host.Wait(0.1f);
    }

    /// <summary>Puts a pawn on a square, as a restored game would; home pawns are completed.</summary>
    protected static void Place(Pawn pawn, Zone zone)
    {
        pawn.IsRealeased = zone != pawn.Player.Path.Points[0].GetComponent<Zone>();
        pawn.IsCompleted = zone.IsEndZone;
        pawn.UpdateLocation(zone);
    }

    /// <summary>Three of the player's pawns are home and the last one is on the given step.</summary>
    protected static void NearlyHome(TPlayer player, int step)
    {
        foreach (var pawn in player.Pawns.Take(3)) Place(pawn, 49);
        Place(player.Pawns[3], step);
    }

    protected static Zone Square(TPlayer player, int step) { return player.Path.Points[step].GetComponent<Zone>(); }
    protected static void Place(Pawn pawn, int step) { Place(pawn, Square(pawn.Player, step)); }
    protected static string SavedGame { get { return TSaveGame.SavedFilePath; } }
}

/// <summary>Loads the game's, the host's and the tests' assemblies anew; the rest is shared.</summary>
class FreshLoad : AssemblyLoadContext
{
    public FreshLoad() : base(true) { }

    protected override Assembly Load(AssemblyName name)
    {
        return new[] { "Game", "Stubs", "Host", "Tests" }.Contains(name.Name)
            ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }
}
