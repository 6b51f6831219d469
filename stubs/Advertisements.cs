// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements) and the platform sign-in
// (UnityEngine.Social): local answers, no network, nothing shown.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // Whether an ad is ready to show (the host's "ads on|off").
        public static bool ready = true;

        public static bool IsReady(string zoneId = null) => ready;

        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            Debug.Log(ready ? "Ad shown" : "No ad ready");
            if (options != null && options.resultCallback != null)
                options.resultCallback(ready ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated { get; private set; }
            // Stand-in only: a test may hold the answer back and give it later with Answer.
            public bool holdAnswer;
            Action<bool> pending;

            public void Authenticate(Action<bool> callback)
            {
                authenticated = false;
                pending = callback;
                if (!holdAnswer)
                    Answer(true);
            }

            public void Answer(bool success)
            {
                authenticated = success;
                if (pending != null)
                    pending(success);
            }
        }

        public static readonly LocalUser localUser = new LocalUser();

        public static void ShowLeaderboardUI() => Debug.Log("Leaderboard UI shown");
    }
}
