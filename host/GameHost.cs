// The engine's part of running the game: loads the first scene, steps the frame loop, and passes a
// person's input commands to the scripts (click, select, type, slide, tap, key, screen, quit).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHost
{
    public const float FrameTime = 1f / 60f;

    public GameHost(string dataPath)
    {
        Engine.DataPath = dataPath;
        Directory.CreateDirectory(dataPath);
        Scenes.Register();
        SceneManager.LoadScene(GameConstants.Initializers);
        Step();
    }

    public void Step() { Engine.Step(FrameTime); }

    /// <summary>Runs the frame loop for the given seconds of frame time, without sleeping.</summary>
    public void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Step();
    }

    /// <summary>Runs one command, then one frame; a wait runs its frames. Returns what the command printed.</summary>
    public string Do(string line)
    {
        var words = line.Trim().Split(' ', 2);
        if (words[0] == "wait")
        {
            Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            return string.Empty;
        }
        string output = Command(line);
        Step();
        return output;
    }

    /// <summary>Runs one input command (not wait) and returns what it printed.</summary>
    public string Command(string line)
    {
        var words = line.Trim().Split(' ', 2);
        string verb = words[0], rest = words.Length > 1 ? words[1] : string.Empty;
        string output;
        switch (verb)
        {
            case "": output = string.Empty; break;
            case "screen": output = Screen(); break;
            case "quit": Application.Quit(); output = string.Empty; break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); output = string.Empty; break;
            case "type": output = Type(rest); break;
            default: output = Act(verb, rest); break;
        }
        Console.Out.Write(output);
        return output;
    }

    string Act(string verb, string rest)
    {
        string path = rest, value = null;
        if (verb == "select" || verb == "slide")
        {
            int space = rest.LastIndexOf(' ');
            path = rest.Substring(0, Math.Max(space, 0));
            value = rest.Substring(space + 1);
        }
        var target = Find(path);
        if (target == null || !target.activeInHierarchy) return "not on screen: " + path + "\n";
        switch (verb)
        {
            case "click":
                var button = target.GetComponent<Button>();
                var toggle = target.GetComponent<Toggle>();
                if (button != null && button.interactable) button.onClick.Invoke();
                else if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
                else return "not clickable: " + path + "\n";
                break;
            case "select": target.GetComponent<Dropdown>().value = int.Parse(value); break;
            case "slide": target.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture); break;
            case "tap": Engine.SendMessage(target, "OnMouseDown"); break;
            default: return "unknown command: " + verb + "\n";
        }
        return string.Empty;
    }

    /// <summary>The path is the longest start of the line that names an input field; the rest is the text.</summary>
    string Type(string rest)
    {
        for (int space = rest.Length; space > 0; space = rest.LastIndexOf(' ', space - 1))
        {
            var target = Find(rest.Substring(0, space));
            if (target != null && target.activeInHierarchy && target.GetComponent<InputField>() != null)
            {
                target.GetComponent<InputField>().text = space < rest.Length ? rest.Substring(space + 1) : string.Empty;
                return string.Empty;
            }
        }
        return "not on screen: " + rest + "\n";
    }

    /// <summary>Names from the root joined by '/'; a name may end in [n] for the n-th of that name.</summary>
    public static GameObject Find(string path)
    {
        var level = Engine.AllObjects.Where(g => g.transform.parent == null).Select(g => g.transform).ToList();
        Transform found = null;
        foreach (var part in path.Split('/'))
        {
            var m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
            string name = m.Success ? m.Groups[1].Value : part;
            found = level.Where(t => t.name == name).ElementAtOrDefault(m.Success ? int.Parse(m.Groups[2].Value) : 0);
            if (found == null) return null;
            level = found.Cast<Transform>().ToList();
        }
        return found == null ? null : found.gameObject;
    }

    /// <summary>What a person would see: each active text, picture, control and pawn with its path.</summary>
    public static string Screen()
    {
        var s = new StringBuilder();
        var roots = Engine.AllObjects.Where(g => g.transform.parent == null).ToList();
        foreach (var root in roots)
            Describe(root.transform, Named(root.transform, roots.Select(r => r.transform).ToList()), s);
        return s.AppendLine("(end of screen)").ToString();
    }

    static void Describe(Transform t, string path, StringBuilder s)
    {
        var g = t.gameObject;
        if (!g.activeSelf) return;
        var rect = t as RectTransform;
        string at = rect != null && (rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0) ? " at " + rect.anchoredPosition : "";
        var text = g.GetComponent<Text>();
        if (text != null && text.enabled && text.text != string.Empty) s.AppendLine("text " + path + at + ": " + text.text);
        var image = g.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) s.AppendLine("image " + path + at + ": " + image.sprite.name);
        var button = g.GetComponent<Button>();
        if (button != null) s.AppendLine("button " + path + at + (button.interactable ? "" : " (disabled)"));
        var toggle = g.GetComponent<Toggle>();
        if (toggle != null) s.AppendLine("toggle " + path + ": " + (toggle.isOn ? "on" : "off"));
        var slider = g.GetComponent<Slider>();
        if (slider != null) s.AppendLine("slider " + path + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        var dropdown = g.GetComponent<Dropdown>();
        if (dropdown != null) s.AppendLine("dropdown " + path + ": " + dropdown.value + (dropdown.value == 1 ? " (LAN)" : " (one device)"));
        var input = g.GetComponent<InputField>();
        if (input != null) s.AppendLine("input " + path + ": " + input.text);
        var pawn = g.GetComponent<Pawn>();
        if (pawn != null && pawn.LocationZone != null)
            s.AppendLine("pawn " + path + ": square " + pawn.LocationZone.index + ", step " + pawn.LocationPathIndex
                + (pawn.IsCompleted ? ", home" : "") + (pawn.Pointer.activeSelf ? ", can move" : ""));
        if (g.GetComponent<Rigidbody>() != null) s.AppendLine("shell " + path + ": face " + (t.up.y < 0 ? "down" : "up"));
        var children = t.Cast<Transform>().ToList();
        foreach (var child in children) Describe(child, path + "/" + Named(child, children), s);
    }

    /// <summary>The name, with [n] when siblings share it.</summary>
    static string Named(Transform t, System.Collections.Generic.List<Transform> siblings)
    {
        var same = siblings.Where(x => x.name == t.name).ToList();
        return same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
    }

    /// <summary>Ends the game as a quit does: every object is destroyed and the network is closed.</summary>
    public void Shutdown()
    {
        Engine.DestroyAll();
        NetworkServer.Shutdown();
        foreach (var client in NetworkClient.allClients.ToList()) client.Shutdown();
    }
}
