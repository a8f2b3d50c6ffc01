using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// Two devices on one machine: two copies of the host, each in a network namespace of its own,
/// joined by a veth pair (10.77.0.1 and 10.77.0.2), each with a hosts file that maps the machine's
/// name to its own address. Needs root. The devices run their frame loops in step with each other.
/// </summary>
public sealed class Lan : IDisposable
{
    static int count;
    public readonly Device A, B;
    readonly string[] spaces;

    public Lan(int seed = 1)
    {
        string id = Environment.ProcessId % 100000 + "x" + Interlocked.Increment(ref count);
        spaces = new[] { "gta" + id, "gtb" + id };
        Ip("netns add " + spaces[0]);
        Ip("netns add " + spaces[1]);
        Ip("link add va" + id + " type veth peer name vb" + id);
        for (int i = 0; i < 2; i++)
        {
            string dev = (i == 0 ? "va" : "vb") + id, address = "10.77.0." + (i + 1);
            Ip("link set " + dev + " netns " + spaces[i]);
            Ip("-n " + spaces[i] + " addr add " + address + "/24 brd + dev " + dev);
            Ip("-n " + spaces[i] + " link set lo up");
            Ip("-n " + spaces[i] + " link set " + dev + " up");
            Directory.CreateDirectory("/etc/netns/" + spaces[i]);
            File.WriteAllText("/etc/netns/" + spaces[i] + "/hosts", "127.0.0.1 localhost\n" + address + " " + Dns.GetHostName() + "\n");
        }
        A = new Device(spaces[0], seed);
        B = new Device(spaces[1], seed + 1);
        Run(() => A.Last.Contains("MainPage/Play") && B.Last.Contains("MainPage/Play"));
    }

    static void Ip(string arguments)
    {
        var p = Process.Start(new ProcessStartInfo("ip", arguments) { RedirectStandardError = true });
        string error = p.StandardError.ReadToEnd();
        p.WaitForExit();
        Assert.True(p.ExitCode == 0, "ip " + arguments + ": " + error);
    }

    /// <summary>Both devices run their frame loops a step at a time, in real time when asked, until the condition holds.</summary>
    public void Run(Func<bool> until, bool realTime = false, double seconds = 60, double step = 0.1)
    {
        var clock = Stopwatch.StartNew();
        while (true)
        {
            A.Request(step);
            B.Request(step);
            A.Receive();
            B.Receive();
            if (until()) return;
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out\n--- A:\n" + A.Tail() + "\n--- B:\n" + B.Tail());
            if (realTime) Thread.Sleep(100);
        }
    }

    /// <summary>A person at each device throws and moves a pawn when the game offers it, after a moment's look.</summary>
    public void Play(Func<bool> until, double seconds = 120)
    {
        Run(() =>
        {
            foreach (var d in new[] { A, B }) d.Act();
            return until();
        }, false, seconds, 0.25);
    }

    /// <summary>A hosts a LAN game; B opens Join and waits until it lists A under the given name.</summary>
    public void Search(string hostName)
    {
        A.Do("click MenuCanvas/MainPage/Play", "select MenuCanvas/LobbyPage/Mode 1");
        if (hostName != "NoName") A.Rename(hostName);
        B.Do("click MenuCanvas/MainPage/Play", "select MenuCanvas/LobbyPage/Mode 1", "click MenuCanvas/LobbyPage/Join");
        Run(() => B.Last.Contains("ServerList/List/Template(Clone)/Name: " + hostName), true);
    }

    /// <summary>The lobby on both devices: A hosts as Asha, B finds it and joins as Ravi.</summary>
    public void Lobby()
    {
        B.Do("click MenuCanvas/MainPage/Play", "select MenuCanvas/LobbyPage/Mode 1");
        B.Rename("Ravi");
        Search("Asha");
        B.Do("click MenuCanvas/LobbyPage/ServerList/List/Template(Clone)");
        Run(() => A.Last.Contains("Players/Green/Name: Ravi") && B.Last.Contains("Players/Green/Name: Ravi"));
    }

    /// <summary>From the lobby, A starts the match and both devices load the game room.</summary>
    public void Match()
    {
        Lobby();
        A.Do("click MenuCanvas/LobbyPage/Start");
        Run(() => A.Last.Contains("PlayerHUDs/Green/Name: Ravi") && B.Last.Contains("PlayerHUDs/Red/Name: Asha"));
        Run(() => A.Last.Contains("button HudManager/ThrowButton at (0.0, 240.0)") && B.Last.Contains("text HudManager/WhosTurn/Message: Red's Turn"));
    }

    public void Dispose()
    {
        A.Dispose();
        B.Dispose();
        foreach (var space in spaces)
        {
            Process.Start("ip", "netns del " + space).WaitForExit();
            if (Directory.Exists("/etc/netns/" + space)) Directory.Delete("/etc/netns/" + space, true);
        }
    }
}

/// <summary>One copy of the host, driven through its standard input; each Poll reads its screen.</summary>
public sealed class Device : IDisposable
{
    readonly string space, data = Path.Combine(Path.GetTempPath(), "game-lan-" + Guid.NewGuid().ToString("N"));
    readonly int seed;
    Process process;
    BlockingCollection<string> lines;
    readonly StringBuilder log = new StringBuilder();
    string lastActs = string.Empty;
    int seenActs;
    public string Last = string.Empty;

    public Device(string space, int seed)
    {
        this.space = space;
        this.seed = seed;
        Start();
    }

    public string Log { get { return log.ToString(); } }
    public string Tail() { return Log.Substring(Math.Max(0, log.Length - 4000)); }

    public void Start()
    {
        var start = new ProcessStartInfo("ip") { RedirectStandardInput = true, RedirectStandardOutput = true };
        foreach (var a in new[] { "netns", "exec", space, "dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") }) start.ArgumentList.Add(a);
        start.Environment["GAME_DATA"] = data;
        start.Environment["HOST_FAST"] = "1";
        start.Environment["LAN_BROADCAST_ADDRESS"] = "10.77.0.255";
        start.Environment["UNITY_RANDOM_SEED"] = seed.ToString();
        process = Process.Start(start);
        var output = lines = new BlockingCollection<string>();
        var reader = process.StandardOutput;
        new Thread(() =>
        {
            string line;
            while ((line = reader.ReadLine()) != null) output.Add(line);
            output.CompleteAdding();
        }) { IsBackground = true }.Start();
    }

    public void Do(params string[] commands)
    {
        foreach (var c in commands) process.StandardInput.WriteLine(c);
        process.StandardInput.Flush();
    }

    public void Rename(string name)
    {
        Do("click MenuCanvas/LobbyPage/ChangeName", "type MenuCanvas/InputDialog/Input " + name, "click MenuCanvas/InputDialog/OK");
    }

    /// <summary>Asks for a step of the frame loop and the screen after it.</summary>
    public void Request(double step)
    {
        if (!process.HasExited) Do("wait " + step.ToString(System.Globalization.CultureInfo.InvariantCulture), "screen");
    }

    /// <summary>Reads the screen, with what was logged before it.</summary>
    public void Receive()
    {
        Last = string.Empty;
        if (process.HasExited) return;
        var s = new StringBuilder();
        string line;
        do
        {
            if (!lines.TryTake(out line, 30000)) Assert.Fail("no screen\n" + Tail());
            s.AppendLine(line);
        }
        while (line != "(end of screen)");
        log.Append(s);
        Last = s.ToString();
    }

    /// <summary>Throws, moves the first pawn that can move, or buys a release, once it has been offered for a moment.</summary>
    public void Act()
    {
        string acts = string.Empty;
        if (Last.Contains("button HudManager/ThrowButton at (0.0, 240.0)")) acts += "click HudManager/ThrowButton\n";
        var pawn = Regex.Match(Last, @"pawn (.*): square \d+, step \d+, can move");
        if (pawn.Success) acts += "tap " + pawn.Groups[1].Value + "\n";
        if (Last.Contains("button HudManager/UnluckyWindow/Release")) acts += "click HudManager/UnluckyWindow/Release\n";
        seenActs = acts == lastActs ? seenActs + 1 : 0;
        lastActs = acts;
        if (acts == string.Empty || seenActs < 2) return;
        Do(acts.TrimEnd('\n').Split('\n'));
        seenActs = 0;
    }

    public void Quit()
    {
        Do("quit");
        process.WaitForExit(10000);
    }

    public void Dispose()
    {
        if (!process.HasExited) process.Kill(true);
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }
}
