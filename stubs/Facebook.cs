// Stand-in for the Facebook SDK (FB, FBResult, Facebook.MiniJSON): a local user and an in-memory
// graph that answers like the graph server, synchronously; with no network, login and graph calls fail.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Facebook;
using UnityEngine;

namespace Facebook
{
    public delegate void FacebookDelegate(FBResult result);
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public enum HttpMethod { GET, POST, DELETE }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Dictionary<string, object>, List<object>, long, double, string, bool or null (also for non-JSON).
        public static object Deserialize(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json ?? "null"))
                    return Value(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long n) ? n : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; }
    public string Error { get; }
}

public static class FB
{
    // Test knobs: the user declines the login; every graph answer carries this error.
    public static bool declineLogin;
    public static string graphError;

    public static string AppId = "100000000000001", UserId = "200000000000001", UserName = "Local Player";
    public static bool IsLoggedIn { get; private set; }

    // The last feed/photo post's fields and image, for tests.
    public static Dictionary<string, string> lastPost;
    public static byte[] lastImage;

    static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
    static int lastPostId;

    /// <summary>
    /// onInitComplete runs at once, inside Init, and onHideUnity is never called. The SDK finishes
    /// Init later and calls onHideUnity when one of its dialogs takes focus or gives it back.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null) => onInitComplete?.Invoke();

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        if (Offline) { Debug.Log("FB login failed: no network"); callback?.Invoke(Fail("network unreachable")); return; }
        IsLoggedIn = IsLoggedIn || !declineLogin;
        Debug.Log(IsLoggedIn ? "FB login " + UserId : "FB login cancelled");
        callback?.Invoke(new FBResult(IsLoggedIn ? "{\"is_logged_in\":true,\"user_id\":\"" + UserId + "\"}"
            : "{\"is_logged_in\":false,\"cancelled\":true}"));
    }

    public static void Logout() => IsLoggedIn = false;

    // The SDK needs the network for every call.
    static bool Offline => Application.internetReachability == NetworkReachability.NotReachable;

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        string path = (query ?? "").Split('?')[0].Trim('/');
        Debug.Log("FB " + method + " " + path);
        FBResult result = Offline ? Fail("network unreachable") : graphError != null ? Fail(graphError) : !IsLoggedIn ? Fail("not logged in") : Graph(path, method, formData);
        callback?.Invoke(result);
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
    {
        lastImage = formData.files.Select(f => f.Item2).FirstOrDefault();
        API(query, method, callback, formData.fields.ToDictionary(f => f.Key, f => f.Value));
    }

    /// <summary>
    /// No dialog is shown here: this posts straight to me/feed and sends only link, name and
    /// caption. toId, linkDescription, picture, mediaSource, the action fields, reference and
    /// properties are ignored. The SDK's Feed opens a feed dialog for the user instead.
    /// </summary>
    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
        string picture, string mediaSource, string actionName, string actionLink, string reference,
        Dictionary<string, string[]> properties, FacebookDelegate callback)
        => API("me/feed", HttpMethod.POST, callback, new Dictionary<string, string> { ["link"] = link, ["name"] = linkName, ["caption"] = linkCaption });

    /// <summary>
    /// Answers only feed and photo posts, score posts and reads, and a read of the user itself. Any
    /// other request fails as unsupported.
    /// </summary>
    static FBResult Graph(string path, HttpMethod method, Dictionary<string, string> form)
    {
        string[] parts = path.Split('/');
        string node = parts[0] == "me" ? UserId : parts[0];
        string edge = parts.Length > 1 ? parts[1] : "";
        bool post = method == HttpMethod.POST;
        if (post && (edge == "feed" || edge == "photos"))
        {
            lastPost = form;
            return Ok(new { id = node + "_" + (++lastPostId) });
        }
        if (post && edge == "scores")
        {
            if (form == null || !form.TryGetValue("score", out string s) || !long.TryParse(s, out long score))
                return Fail("(#100) score is missing");
            scores[node] = score;
            return Ok(new { success = true });
        }
        if (method == HttpMethod.GET && edge == "scores" && (node == UserId || node == AppId))
            return Ok(new
            {
                data = scores.Where(kv => node == AppId || kv.Key == node).OrderByDescending(kv => kv.Value)
                    .Select(kv => new { score = kv.Value, user = new { id = kv.Key, name = kv.Key == UserId ? UserName : kv.Key } })
            });
        if (method == HttpMethod.GET && edge == "" && node == UserId)
            return Ok(new { id = UserId, name = UserName });
        return Fail("unsupported request: " + method + " " + path);
    }

    static FBResult Ok(object answer) => new FBResult(JsonSerializer.Serialize(answer));

    static FBResult Fail(string message) => new FBResult(JsonSerializer.Serialize(new { error = new { message } }), message);
}
