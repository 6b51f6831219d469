/*
 * Drives the scene through Run script commands against a fake FB layer, and checks what sharing,
 * posting, score publishing and the back-door debug panels leave behind. The checked effects are
 * recorded posts and images, coin counts, dialogs on Screen(), the screenshot callback and
 * app-score text. The constructor clears the recorded post and image and hooks
 * GameFB.onTakeScreenshot into shot. xUnit builds a new instance per test, so every test starts
 * with no post, no image and shot null.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialDebugTests : SceneTest
{
    /// <summary>
    /// Null until the screenshot callback fires, then the last flag it was given.
    /// </summary>
    bool? shot;

    public SocialDebugTests()
    {
        FB.lastPost = null;
        FB.lastImage = null;
        GameFB.onTakeScreenshot = b => shot = b;
    }

    static int Coins { get { return Data.gameSaveData.CoinCount; } }
    /// <summary>
    /// Returns null unless QueryAppScores invokes its callback before returning.
    /// </summary>
    static string Scores() { string t = null; GameFB.Instance.QueryAppScores(r => t = r.Text); return t; }
    static void BackDoor() { Run("tap Title", "wait 1", "tap BackDoorButton", "wait 1"); }

    [Fact]
    public void ShareOnGameOverPostsTheScreenshotAndGivesCoins()
    {
        // The kill count becomes the score; 900 frames let the run reach the game-over panel.
        Data.killcount = 45;
        Run("wait 900");
        Assert.True(Obj("GameOverPanel") != null);
        int coins = Coins;
        Run("tap Share", "wait 1");
        Assert.Contains("log: FB POST me/photos", Screen());
        Assert.Equal("My Score :45\nPC link :" + GameFB.Instance.gameurl, FB.lastPost["message"]);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, FB.lastImage.Take(4));
        // A successful share adds exactly two coins.
        Assert.Equal(coins + 2, Coins);
        Assert.Contains("coin", AudioSource.played);
        Assert.True(shot);
    }

    [Fact]
    public void ShareGivesCoinsOnlyForALoggedInAnswerWithoutError()
    {
        int coins = Coins;
        // Three failure paths follow: declined login, a graph error while logged in, and no
        // network. Each shows "Share failed.", leaves coins unchanged and fires no screenshot.
        FB.declineLogin = true;
        Run("send GameFB TryPostScreen 45", "wait 1");
        Assert.False(FB.IsLoggedIn);
        Assert.Contains("dialog: Share failed.", Screen());
        Assert.False(shot);
        Run("tap DialogYes");
        FB.declineLogin = false;
        FB.graphError = "server down";
        // Reset so the next false comes from this attempt, not the earlier one.
        shot = null;
        Run("send GameFB TryPostScreen 45", "wait 1");
        Assert.True(FB.IsLoggedIn);
        Assert.Contains("dialog: Share failed.", Screen());
        Assert.False(shot);
        Assert.Equal(coins, Coins);
        // The failure dialog is dismissed before each retry.
        Run("tap DialogYes", "net off");
        FB.graphError = null;
        Run("send GameFB TryPostScreen 45", "wait 1");
        Assert.Contains("dialog: Share failed.", Screen());
        Assert.Equal(coins, Coins);
        // With nothing failing, the same call gives +2, so the earlier attempts granted nothing.
        Run("tap DialogYes", "net on", "send GameFB TryPostScreen 45", "wait 1");
        Assert.Equal(coins + 2, Coins);
    }

    [Fact]
    public void AutoPostAndPostLogInAndPostTheScore()
    {
        Run("send GameFB TryAutoPost 40");
        Assert.Equal("My Score :40", FB.lastPost["message"]);
        FB.Logout();
        // After logout, TryPost logs in again and puts the score in "caption", while TryAutoPost
        // used "message".
        Run("send GameFB TryPost 41");
        Assert.Equal("My Score :41", FB.lastPost["caption"]);
        Assert.True(FB.IsLoggedIn);
    }

    [Fact]
    public void PublishedScoreComesBackFromTheAppScores()
    {
        FB.Login();
        Run("send GameFB PublishScore 30");
        Assert.Contains("\"score\":30,\"user\":{\"id\":\"" + FB.UserId, Scores());
        string t = null;
        GameFB.Instance.TryQueryAppScores(r => t = r.Text);
        Assert.Equal(Scores(), t);
    }

    [Fact]
    public void HighScoreIsPublishedWhenNoneOrHigher()
    {
        string id = FB.UserId;
        // Scores are checked for a different user id; finally restores the original for later
        // tests.
        FB.UserId = "300000000000009";
        try
        {
            FB.Login();
            // Each pair is (sent, expected stored): 5 is published, 3 is lower so 5 stays, 9 is
            // higher and replaces it.
            foreach (var (send, kept) in new[] { (5, 5), (3, 5), (9, 9) })
            {
                Run("send GameFB CheckPublishHeightScore " + send);
                Assert.Contains("\"score\":" + kept + ",\"user\":{\"id\":\"" + FB.UserId, Scores());
            }
        }
        finally { FB.UserId = id; }
    }

    [Fact]
    public void TitleFBIconIsBrightAfterALogin()
    {
        Run("send GameFB TryAutoPost 1", "tap Title", "wait 1");
        Assert.Contains("sprite FacebookIcon: RGBA(1.00, 1.00, 1.00, 1.00)", Screen());
    }

    [Fact]
    public void MsgTestShowsTheDialogsInOrderAndEndsEachWait()
    {
        BackDoor();
        Run("gui msg test");
        var test = Find<GameDebugTest>();
        // Four waits are running before the first dialog.
        Assert.Equal(4, Engine.Running(test));
        int left = 4;
        foreach (var m in new[] { "A", "1", "b", "2", "c", "3", "d", "4" })
        {
            Assert.Contains("dialog: " + m + " ", Screen());
            // Only b and d are answered No; every letter dialog ends one wait whatever the answer,
            // and digit dialogs end none, so the count goes 3, 3, 2, 2, 1, 1, 0, 0.
            Run(m == "b" || m == "d" ? "tap DialogNo" : "tap DialogYes", "wait 1");
            if (!char.IsDigit(m[0])) left--;
            Assert.Equal(left, Engine.Running(test));
        }
        Assert.DoesNotContain("dialog:", Screen());
    }

    [Fact]
    public void ServerPanelShowsTheKeyAndTheRefusal()
    {
        BackDoor();
        Run("gui PHP 2", "wait 1");
        Assert.Contains("LocalHost " + Backend.Key, Screen());
        Run("gui PHP 1", "wait 1");
        Assert.Contains("LocalHost refused", Screen());
        // Toggling LocalHost does not clear the refusal for PHP 2.
        Run("gui LocalHost", "gui PHP 2", "wait 1");
        Assert.Contains("LocalHost refused", Screen());
    }
}
