/*
 * Wraps the Facebook SDK for this game. It initialises once, logs in on demand, and posts scores
 * as feed items, screenshot uploads or score entries. Most public entry points store the score in
 * postScore before a login or request, so later callbacks post that value. A screenshot upload
 * that succeeds rewards coins through GameData. Score publishing first reads the player's stored
 * score and posts only a higher one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;

public class GameFB : MonoBehaviour {
    /// <summary>
    /// Static, so FB.Init runs only once even when scene reloads create duplicate instances.
    /// </summary>
    static bool isInit = false;

    private int postScore = -1;
    private int myHeightScore = -1;

    private string permision = string.Empty;

    public string gameurl = "https://play.google.com/store/apps/details?id=com.calteto.tread";
    public string gamemarketurl = "market://details?id=com.calteto.tread";

    public AudioClip CoinAudioClip;

    public static GameFB Instance = null;
    /// <summary>
    /// The first instance survives scene loads. Later copies destroy themselves.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.transform.gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        if (!isInit)
            FBInit();
    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// SetInit runs once initialisation finishes and sets isInit.
    /// </summary>
    public void FBInit()
    {
        FB.Init(SetInit, OnHideUnity);
    }

    void SetInit()
    {
        isInit = true;
        this.enabled = true;
    }

    void OnHideUnity(bool isGameShown)
    {
    }

    public void CallFBLogin( FacebookDelegate callback = null)
    {
        FB.Login(permision, callback);
    }

    void LoginCallback(FBResult result)
    {
        if (result.Error != null)
        { }
        if (FB.IsLoggedIn)
            OnLoggedIn();
        else
        { }
    }

    void OnLoggedIn()
    {
        // Request the profile picture
        LoadPicture(GameUtility.GetPictureURL("me", 128, 128), MyPictureCallback);
    }

    void AutoPost()
    {
        Dictionary<string, string> avariables = new Dictionary<string, string>();
        avariables.Add("message", "My Score :" + postScore.ToString());
        avariables.Add("link", gameurl);


        FB.API("/me/feed", HttpMethod.POST, API_ME_FEED_Callback, avariables);
    }

    /// <summary>
    /// Posts right away if logged in. Otherwise it logs in first, and LoginToAutoPostCB posts only
    /// if the login worked.
    /// </summary>
    public void TryAutoPost(int score)
    {
        postScore = score;
        if (FB.IsLoggedIn)
        {
            AutoPost();
        }
        else
        {
            LoginToAutoPost();
        }
    }

    void LoginToAutoPost()
    {
        FB.Login(permision, LoginToAutoPostCB);
    }


    private void LoginToAutoPostCB(FBResult result)
    {
        if (result.Error != null)
        { }
        if (FB.IsLoggedIn)
        {
            AutoPost();
        }
        else
        { }
    }

    private void API_ME_FEED_Callback(FBResult result)
    {
        Debug.Log("API_ME_FEED_Callback");
        Debug.Log(result.Text);
        Debug.Log(result.Error);
    }

    void LoginToPost()
    {
        FB.Login(permision, LoginToPostCB);
    }

    /// <summary>
    /// Like TryAutoPost, but uses the feed dialog in PostToFB instead of a direct API post.
    /// </summary>
    public void TryPost(int score)
    {
        postScore = score;
        if (FB.IsLoggedIn)
        {
            PostToFB( postScore );
        }
        else
        {
            LoginToPost();
        }
    }

    private void LoginToPostCB(FBResult result)
    {
        if (result.Error != null)
        { }
        if (FB.IsLoggedIn)
        {
            PostToFB(postScore);
        }
        else
        { }
    }

    public void PostToFB( int score )
    {
        string link = gameurl;
        string linkName = "Tread";
        string linkCaption = "My Score :" + score.ToString();
        string linkDescription = "I am good!!";
        string picture = "https://media.example/pu.png";
        string mediaSource = string.Empty;
        string actionName = string.Empty;
        string actionLink = string.Empty;
        string reference = string.Empty;

        FB.Feed(string.Empty, link, linkName, linkCaption, linkDescription, picture, mediaSource, actionName, actionLink, reference, null, PostScoreToFBCB);
    }

    private void PostScoreToFBCB(FBResult result)
    {
        if (result.Error != null)
        { }
    }

    void LogCallback(FBResult response)
    {
    }

    void APICallback(FBResult result)
    {

        // On error it sends the same profile request again with itself as the callback, so it
        // keeps retrying until a call succeeds.
        if (result.Error != null)
        {
            FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", Facebook.HttpMethod.GET, APICallback);
            return;
        }
    }

    void MyPictureCallback(Texture texture)
    {
        // A null texture starts the whole picture lookup again.
        if (texture == null)
        {
            LoadPicture(GameUtility.GetPictureURL("me", 128, 128), MyPictureCallback);
            return;
        }
    }

    private delegate void LoadPictureCallback(Texture texture);

    IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
    {
        WWW www = new WWW(url);
        yield return www;
        callback(www.texture);
    }

    /// <summary>
    /// Works in two steps: a graph call returns JSON holding the image address, then a coroutine
    /// downloads it. An error in the first step ends quietly and the callback is never called.
    /// </summary>
    void LoadPicture(string url, LoadPictureCallback callback)
    {
        FB.API(url, Facebook.HttpMethod.GET, delegate(FBResult result)
        {
            if (result.Error != null)
            {
                return;
            }
            string imageUrl = GameUtility.DeserializePictureURLString(result.Text);
            StartCoroutine(LoadPictureEnumerator(imageUrl, callback));

        });
    }

    void CallFBLogout()
    {
        FB.Logout();
    }

    public static System.Action<bool> onTakeScreenshot;
    public static System.Action<bool> onLogin;

    public void UploadScreen()
    {
        StartCoroutine(TakeScreenshot());
    }

    public void TryPostScreen(int score)
    {
        postScore = score;    
        LoginToPostScreen();
    }

    /// <summary>
    /// Runs whatever the login result is. TakeScreenshotCB later checks FB.IsLoggedIn.
    /// </summary>
    void PostTakeScreen(FBResult result)
    {
        StartCoroutine(TakeScreenshot());
    }

    public void LoginToPostScreen()
    {
        FB.Login("publish_actions,publish_stream", PostTakeScreen);
    }

    IEnumerator TakeScreenshot()
    {
        // Waits for the end of the frame so ReadPixels captures a fully rendered screen.
        yield return new WaitForEndOfFrame();

        var width = Screen.width;
        var height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        byte[] screenshot = tex.EncodeToPNG();
        Destroy(tex);

        var wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
        wwwForm.AddField("message", GameTextData.Instance.GetText("myscore") + postScore.ToString() + "\n" + GameTextData.Instance.GetText("gamelink") + gameurl );
        wwwForm.AddField("link", gameurl);

        FB.API("me/photos", Facebook.HttpMethod.POST, TakeScreenshotCB, wwwForm);
    }

    /// <summary>
    /// Coins are given only when logged in, the response parses to a dictionary with no "error"
    /// key, and Error is null. onTakeScreenshot is raised in every case with the result.
    /// </summary>
    void TakeScreenshotCB(FBResult response)
    {
        bool success = false;

        if (FB.IsLoggedIn && response.Text != null)
        {
            var dict = Json.Deserialize(response.Text) as Dictionary<string, object>;
            if (dict == null || dict.ContainsKey("error"))
            {
                GameYesNoDialog.Instance.ShowOnlyYesDialog(GameTextData.Instance.GetText("screenshotfail"), null);
            }
            else if (response.Error == null)
            {
                // The reward is GameUtility.KillGetCoin of the score stored before login.
                GameData.Instance.AddCoin(GameUtility.KillGetCoin(postScore));
                GameSoundMgr.Instance.PlayFX(CoinAudioClip);
                success = true;
            }
            
        }
        else
        {
            GameYesNoDialog.Instance.ShowOnlyYesDialog(GameTextData.Instance.GetText("screenshotfail"), null);
        }

        if (onTakeScreenshot != null)
            onTakeScreenshot(success);
    }

    /// <summary>
    /// Does nothing when logged out.
    /// </summary>
    public void PublishScore(int score)
    {
        postScore = score;
        if (FB.IsLoggedIn)
        {
            var scoreData = new Dictionary<string, string>();
            scoreData["score"] = postScore.ToString();
            FB.API("/me/scores", HttpMethod.POST, PublishScoreCB, scoreData);
        }
    }

    void PublishScoreCB(FBResult response)
    {
        if (FB.IsLoggedIn && response.Error == null)
        {
        }
    }


    void GetMyScore()
    {
        FB.API("/me/scores", HttpMethod.GET, GetMyScoreCB);
    }
    void GetMyScoreCB(FBResult response)
    {
        if (FB.IsLoggedIn && response.Error == null)
        {
            Dictionary<string, object> results = Json.Deserialize(response.Text) as Dictionary<string, object>;
            // Expects a "data" list in the reply. Its first entry holds the player's stored score.
            List<object> scoresArray = results["data"] as List<object>;
            if (scoresArray.Count > 0)
            {
                Dictionary<string, object> userEntry = scoresArray[0] as Dictionary<string, object>;
                int.TryParse(userEntry["score"].ToString(), out myHeightScore);
            }
        }
    }

    public void CheckPublishHeightScore(int score)
    {
        postScore = score;
        if (FB.IsLoggedIn)
        {
            FB.API("/me/scores", HttpMethod.GET, CheckPublishHeightScoreCB);
        }
    }

    /// <summary>
    /// Publishes only when there is no stored entry, or when the stored score parses and is lower.
    /// For example, stored 120 with a new 150 publishes, but a new 100 does not.
    /// </summary>
    void CheckPublishHeightScoreCB(FBResult response)
    {
        
        if (FB.IsLoggedIn && response.Error == null)
        {
            Dictionary<string, object> results = Json.Deserialize(response.Text) as Dictionary<string, object>;
            List<object> scoresArray = results["data"] as List<object>;
            if (scoresArray.Count > 0)
            {
                Dictionary<string, object> userEntry = scoresArray[0] as Dictionary<string, object>;
                bool b = int.TryParse(userEntry["score"].ToString(), out myHeightScore);
                if (b && postScore > myHeightScore)
                {
                    PublishScore(postScore);
                }
            }
            else
            {
                PublishScore(postScore);
            }
        }
    }

    public void QueryAppScores(FacebookDelegate callback = null)
    {
        FB.API("/" + FB.AppId + "/scores", HttpMethod.GET, callback);
    }


    /// <summary>
    /// Besides querying scores, this also posts the feed item. The query goes out at once and does
    /// not wait for any login.
    /// </summary>
    public void TryQueryAppScores(FacebookDelegate callback = null)
    {
        if (FB.IsLoggedIn)
        {
            AutoPost();
        }
        else
        {
            LoginToAutoPost();
        }
        FB.API("/" + FB.AppId + "/scores", HttpMethod.GET, callback);
    }

}
