// Stand-in for Unity's runtime services: Time, Debug, PlayerPrefs (kept in a file in the data
// folder, written on every set), Application, JsonUtility (public fields, through System.Text.Json),
// Input (keys and touches that the host feeds in) and the attributes that scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, timeSinceLevelLoad, fixedTime, unscaledTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        internal static void Advance(float realDelta)
        {
            unscaledTime += realDelta;
            deltaTime = realDelta * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message); }
        public static void LogWarning(object message) { Engine.Log(message); }
        public static void LogError(object message) { Engine.Log(message); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
        }

        public static void Save() { }
    }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static string persistentDataPath { get { return Engine.DataPath; } }
        /// <summary>
        /// This stub always reports Android, whatever machine runs it, whereas Unity reports the
        /// platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// This stub only logs the address, whereas Unity opens it in the browser or handler of the
        /// device.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Private fields marked SerializeField are left out here, because only public fields are
        /// included, whereas Unity's JsonUtility writes them.
        /// </summary>
        static JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        static void FieldsOnly(JsonTypeInfo type)
        {
            foreach (var p in type.Properties.Where(p => !(p.AttributeProvider is FieldInfo)).ToList()) type.Properties.Remove(p);
        }

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public enum KeyCode { None, Escape, Return, Space }

    public struct Touch
    {
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The host presses a key; GetKeyDown sees it during the next frame.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// This stub is always zero, and touches is always empty, whereas Unity reports the touches
        /// currently on the screen.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        internal static void BeginFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }

        internal static void EndFrame() { down.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, whereas Unity adds the required component when the script is
        /// added.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
