/*
 * Scene singleton for the shop. It holds the UIMask object, shows the best kill count and handles
 * ad-network callbacks. While enabled it subscribes to the Vungle, Heyzap, AdColony and Unity Ads
 * events. Completed views add WatchADCoin coins, and the end or hide events lower the mask through
 * EnableUIMaskAsync. That method only records the request, and Update applies it on the next
 * frame. CheckPlayerEq forwards equipment changes to the player object.
 */
using UnityEngine;

public class GameBuySceneData : MonoBehaviour
{

    public static GameBuySceneData Instance;

    public GameObject UIMask;

	public GameObject player;

	public TextMesh maxkill;

	bool asyncUIMaskActive = false;

	bool asyncUIMask = false;

	void Awake()
	{
		// A second instance destroys its own GameObject, so the first one keeps the static
		// reference.
		if (Instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
		}
	}



    void OnEnable()
    {
		// Each subscription here has a matching removal in OnDisable, which stops handlers running
		// on a disabled object.
		GameADMgr.VungleSetting.onVungleViewEvent += onVungleView;
		GameADMgr.VungleSetting.onVungleAdStartEvent += onVungleAdStart;
		GameADMgr.VungleSetting.onVungleAdEndEvent += onVungleAdEnd;
		GameADMgr.HeyzapSetting.onHeyZapAdHideEvent +=onHeyzapHide;
		GameADMgr.HeyzapSetting.onHeyZapAdCompleteEvent +=onHeyzaponComplete;
		GameADMgr.AdColonySetting.onAdColonyVideoFinished += onAdColonyVideoFinished;
		GameADMgr.AdColonySetting.onAdColonyV4VCResult += OnCLV4VCResult;
		GameADMgr.UnityAdsSetting.onUnityAdsShowResult += OnUnityAdsShowResult;
	}

	void OnDisable()
	{
		GameADMgr.VungleSetting.onVungleViewEvent -= onVungleView;
		GameADMgr.VungleSetting.onVungleAdStartEvent -= onVungleAdStart;
		GameADMgr.VungleSetting.onVungleAdEndEvent -= onVungleAdEnd;
		GameADMgr.HeyzapSetting.onHeyZapAdHideEvent -=onHeyzapHide;
		GameADMgr.HeyzapSetting.onHeyZapAdCompleteEvent -=onHeyzaponComplete;
		GameADMgr.AdColonySetting.onAdColonyVideoFinished -= onAdColonyVideoFinished;
		GameADMgr.AdColonySetting.onAdColonyV4VCResult -= OnCLV4VCResult;
		GameADMgr.UnityAdsSetting.onUnityAdsShowResult -= OnUnityAdsShowResult;
	}

	public void onVungleView (bool isCompletedView, int watchedMillis, int videoDurationMillis)
	{
		// Vungle pays only for a completed view, but the mask is lowered either way.
		if(isCompletedView)
		{
			GameData.Instance.AddCoin(GameData.Instance.WatchADCoin);
		}
		EnableUIMaskAsync(false);

	}
	
	public void onVungleAdStart ()
	{
	}
	
	public void onVungleAdEnd ()
	{
		EnableUIMaskAsync(false);
	}

	public  void onHeyzapC () {

		EnableUIMaskAsync(false);
	}

	public void onHeyzapHide()
	{
		EnableUIMaskAsync(false);
	}

	public void onHeyzaponComplete()
	{
		// Heyzap splits the two steps: this pays the coins, and onHeyzapHide lowers the mask.
		GameData.Instance.AddCoin(GameData.Instance.WatchADCoin);
	}


	public void onAdColonyVideoFinished (bool ad_was_shown) {
		EnableUIMaskAsync(false);
	}

	void OnUnityAdsShowResult (UnityEngine.Advertisements.ShowResult result) 
	{
		EnableUIMaskAsync(false);
		// Only Finished pays; Skipped and Failed just lower the mask.
		if (result == UnityEngine.Advertisements.ShowResult.Finished)
		{
			GameData.Instance.AddCoin(GameData.Instance.WatchADCoin);
		}
	}


	void OnCLV4VCResult(bool success, string name, int amount)
	{
		EnableUIMaskAsync(false);
		// Pays WatchADCoin on success and ignores the amount passed in.
		if(success)
		{
			//加金币
			GameData.Instance.AddCoin(GameData.Instance.WatchADCoin);
		}
	}

	// Use this for initialization
	void Start () {

		maxkill.text = GameData.Instance.gameSaveData.MaxCkillCount.ToString ();
		Reset ();

    }
    
    // Update is called once per frame
    void Update () {
		// The flag is cleared as it is applied, and only the last request made before this frame
		// counts: true then false in the same frame leaves the mask hidden.
		if (asyncUIMask) 
		{
			asyncUIMask = false;
			EnableUIMask(asyncUIMaskActive);

		}
	}



    public void Reset()
    {

        UIMask.SetActive(false);
    }


	public void EnableUIMaskAsync(bool enable)
	{
		asyncUIMaskActive = enable;
		asyncUIMask = true;
	}
    public void EnableUIMask(bool enable)
    {
		 

        UIMask.SetActive(enable);
    }
    

	public void CheckPlayerEq()
	{
			if(player != null)
			{
				// SendMessage passes false to CheckEqu; with Unity's default options, a player
				// without that method logs an error.
				player.SendMessage("CheckEqu",false); 
			}
	}
}
