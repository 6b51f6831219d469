using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// Small helpers shared by the game scripts.
/// </summary>
public static class GameUtility
{
    /// <summary>
    /// Swaps the upper three bytes around (byte 0 stays), so 0 and 1 read the same both ways and
    /// Unshuffle(Shuffle(x)) == x for every int.
    /// </summary>
    public static int Shuffle(int value)
    {
        uint u = (uint)value;
        return (int)((u & 0xFF) | ((u >> 24) << 8) | (((u >> 8) & 0xFF) << 16) | (((u >> 16) & 0xFF) << 24));
    }

    public static int Unshuffle(int value)
    {
        uint u = (uint)value;
        return (int)((u & 0xFF) | (((u >> 16) & 0xFF) << 8) | ((u >> 24) << 16) | (((u >> 8) & 0xFF) << 24));
    }

    // Graph path of a user's picture; the answer holds data.url.
    public static string GetPictureURL(string facebookID, int width, int height)
    {
        return facebookID + "/picture?type=square&width=" + width + "&height=" + height + "&redirect=false";
    }

    // data.url of a picture answer, or null when it is missing.
    public static string DeserializePictureURLString(string response)
    {
        var dict = Json.Deserialize(response) as Dictionary<string, object>;
        var data = dict != null && dict.ContainsKey("data") ? dict["data"] as Dictionary<string, object> : null;
        return data != null && data.ContainsKey("url") ? data["url"] as string : null;
    }

    // One coin per killCountToCoin kills, rounded down.
    public static int KillGetCoin(int kill)
    {
        return kill / GameData.Instance.killCountToCoin;
    }

    // Peak height of a jump with start speed v under gravity g.
    public static float GetJumpHeight(float v, float g)
    {
        return v * v / (2f * Mathf.Abs(g));
    }
}
