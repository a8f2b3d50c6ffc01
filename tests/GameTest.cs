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
    TextWriter console;

    /// <summary>Outside the fresh load: runs the calling test there and returns true. Inside: starts the game.</summary>
    protected bool Outside([CallerMemberName] string test = null)
    {
        if (AssemblyLoadContext.GetLoadContext(GetType().Assembly) != AssemblyLoadContext.Default)
        {
            Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            console = Console.Out;
            Start();
            return false;
        }
        var context = new AssemblyLoadContext(test, true);
        context.Resolving += (c, name) => File.Exists(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"))
            ? c.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        var fresh = (IDisposable)Activator.CreateInstance(context.LoadFromAssemblyPath(GetType().Assembly.Location).GetType(GetType().FullName));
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
        return true;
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
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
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

    /// <summary>Puts a pawn on the given step of its path, as a restored game would.</summary>
    protected static void Place(Pawn pawn, int step)
    {
        pawn.IsRealeased = step > 0;
        pawn.UpdateLocation(pawn.Player.Path.Points[step].GetComponent<Zone>());
    }
}
