// Stand-in for the Facebook SDK for Unity (Facebook.Unity, Facebook.MiniJSON): init, login as this
// machine's user, and share and app requests that answer with a result carrying a new "id" in its
// RawResult; a result's ToString is a readable summary. With FB_LOGIN_CANCEL=1 in the environment
// the person cancels the login dialog. MiniJSON's Json.Deserialize goes through System.Text.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    class Result : ILoginResult, IAppRequestResult, IShareResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public override string ToString() { return "Facebook result: error " + (Error ?? "none") + ", raw " + RawResult; }
        public static Result WithNewId() { return new Result { RawResult = "{\"id\":\"" + Guid.NewGuid().ToString("N") + "\"}" }; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// Does nothing here, while the SDK's ActivateApp logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (Environment.GetEnvironmentVariable("FB_LOGIN_CANCEL") == "1")
            {
                Debug.Log("Facebook: login cancelled");
                if (callback != null) callback(new Result { RawResult = "{\"cancelled\":true}" });
                return;
            }
            AccessToken.CurrentAccessToken = new AccessToken { UserId = Environment.UserName };
            Debug.Log("Facebook: logged in as " + Environment.UserName);
            if (callback != null) callback(new Result { RawResult = "{\"user_id\":\"" + Environment.UserName + "\"}" });
        }

        /// <summary>
        /// Only the title is used, and only for the log line. No dialog opens and the callback runs
        /// at once with a fresh id, while the SDK opens a request dialog and calls back once it is
        /// closed.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("Facebook: app request \"" + title + "\"");
            if (callback != null) callback(Result.WithNewId());
        }

        /// <summary>
        /// Likewise no share dialog opens here, and the callback runs at once as if the share went
        /// through.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("Facebook: shared " + contentURL);
            if (callback != null) callback(Result.WithNewId());
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            try
            {
                return Convert(JsonDocument.Parse(json).RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
