// Stand-in for the Facebook SDK for Unity, a sign-in and social graph service that can't be had
// here: the login always goes through for a made-up player (id "1000", "Player"), and FB.API
// answers from its own memory (the score posted to /me/scores). MiniJSON is System.Text.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Facebook.MiniJSON;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Gives Dictionary<string, object>, List<object>, string, long or double, bool or null;
        // null, empty or invalid input gives null.
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object obj) => JsonSerializer.Serialize(obj);

        private static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod { GET, POST, DELETE }

    public interface ILoginResult { }

    public interface IGraphResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public class AccessToken
    {
        internal readonly List<string> permissions = new List<string>();
        public static AccessToken CurrentAccessToken { get; internal set; }
        public IEnumerable<string> Permissions => permissions;
        public override string ToString() => "AccessToken(user 1000, permissions " + string.Join(",", permissions) + ")";
    }

    public static class FB
    {
        // Kept scores: user id -> score; the one user here is "1000", named "Player".
        private static readonly Dictionary<string, int> scores = new Dictionary<string, int>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// Marks the SDK ready and calls onInitComplete at once, before Init returns, whereas the
        /// real SDK finishes Init later; onHideUnity is never called here.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Does nothing, whereas the real SDK logs an app-activation event.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);

        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (IsInitialized)
            {
                // Grants every requested permission with no dialog, so a login here can never be
                // cancelled or refused, and the result passed to the callback carries no data.
                AccessToken token = AccessToken.CurrentAccessToken = AccessToken.CurrentAccessToken ?? new AccessToken();
                token.permissions.AddRange((permissions ?? new string[0]).Distinct().Where(p => !token.permissions.Contains(p)).ToList());
                Console.WriteLine("[Facebook] logged in as Player (permissions: " + string.Join(", ", token.permissions) + ")");
            }
            callback?.Invoke(new LoginResult());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // Calls back synchronously, before API returns, whereas the real SDK calls back after
            // a network request.
            callback?.Invoke(Answer((query ?? "").TrimStart('/'), method, formData));
        }

        private static GraphResult Answer(string query, HttpMethod method, IDictionary<string, string> form)
        {
            if (!IsLoggedIn)
            {
                return GraphResult.Fail("An active access token must be used to query information.");
            }
            if (method == HttpMethod.POST && query.Split('?')[0] == "me/scores")
            {
                if (form == null || !form.TryGetValue("score", out string posted) || !int.TryParse(posted, out int score))
                {
                    return GraphResult.Fail("(#100) The parameter score is required");
                }
                scores["1000"] = score;
                return new GraphResult("{\"success\":true}", null);
            }
            if (method == HttpMethod.GET && query.StartsWith("app/scores"))
            {
                var data = scores.Select(s => new { user = new { id = s.Key, name = "Player" }, score = s.Value });
                return new GraphResult(Json.Serialize(new { data }), null);
            }
            if (method == HttpMethod.GET && query.StartsWith("me/taggable_friends"))
            {
                return new GraphResult("{\"data\":[]}", null);
            }
            return GraphResult.Fail("Unsupported " + method + " request: " + query);
        }

        private class LoginResult : ILoginResult { }

        private class GraphResult : IGraphResult
        {
            private readonly string raw;

            public GraphResult(string raw, string error)
            {
                this.raw = raw;
                Error = error;
                ResultDictionary = Json.Deserialize(raw) as IDictionary<string, object>;
            }

            public string Error { get; }
            public IDictionary<string, object> ResultDictionary { get; }
            public static GraphResult Fail(string message) => new GraphResult("{\"error\":{\"message\":" + Json.Serialize(message) + "}}", message);
            public override string ToString() => raw;
        }
    }
}
