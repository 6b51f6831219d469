/*
 * Keeps one Google Play Games helper across scenes, signing in the local user in Start and
 * reporting the outcome through onSignIn.
 */
using UnityEngine;

/// <summary>
/// Kept across scenes. Google Play Games sign-in and leaderboard, through Social.
/// </summary>
public class GameGPS : MonoBehaviour
{
    public static GameGPS Instance;

    public static event System.Action<bool> onSignIn;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        // The result comes in a callback. A listener added after it fires misses it, but IsSignIn
        // still reflects the outcome.
        Social.localUser.Authenticate(success =>
        {
            if (onSignIn != null)
                onSignIn(success);
        });
    }

    public bool IsSignIn()
    {
        return Social.localUser.authenticated;
    }

    public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }
}
