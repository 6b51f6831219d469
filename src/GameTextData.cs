/*
 * Singleton lookup of UI strings by key. Awake fills a dictionary with fixed English texts, and
 * GetText returns the text for a key.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTextData : MonoBehaviour {

    public static GameTextData Instance;

    private Dictionary<string, string> textDict=new Dictionary<string,string>();
    
    /// <summary>
    /// A duplicate still runs LoadText on its own dictionary before it is destroyed; Instance keeps
    /// the first object.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }

        LoadText(string.Empty);
    }

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so this must run only once per instance.
    /// "loadingAD" maps to an empty string.
    /// </summary>
    void LoadText(string filename)
    {
        textDict.Add("loadingAD", string.Empty);
        textDict.Add("noad", "NO AD");
        textDict.Add("BackTitle", "Back");
        textDict.Add("BackTitleMsg", "Back to Title?");
        textDict.Add("askad", "NO COIN\nWATCH AD?");
        textDict.Add("nonet", "NO Internet");
        textDict.Add("nocoin", "NO COIN");
        textDict.Add("storeerr", "Internet error");
        textDict.Add("verifyerr", "Store fail!\nEmail to me!");
        textDict.Add("gpssignfail", "GooglePlay signin fail!");
        textDict.Add("exitgame", "Exit game?");
        textDict.Add("myscore", "My Score :");
        textDict.Add("getcoin", "Get coin :");
        textDict.Add("gamelink", "PC link :");
        textDict.Add("marketgamelink", "Android link :");
        textDict.Add("screenshotfail", "Share failed.");
        textDict.Add("fblogin", "Login...");
        textDict.Add("gettingscore", "Getting score...");
        textDict.Add("fberror", "Facebook error...");
        textDict.Add("lvmax", "MAX");
        textDict.Add("askbuy", "free items.\nCan LV up.");
        textDict.Add("sharephoto", "Share kill :");
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The indexer throws KeyNotFoundException for a key that LoadText did not add.
    /// </summary>
    public string GetText(string key)
    {
        return textDict[key];
    }
}
