/*
 * Runs a button that plays an ad. It polls the connection and the cached ad every two seconds, and
 * Update passes the result to EnableSprite, which greys out and disables the button when either
 * check fails. ShowAD raises the UI mask and, when online, starts IPlayAD. IPlayAD counts down
 * from waitADTime while no ad is ready, and then either plays the ad or gives up.
 */
using UnityEngine;
using System.Collections;

public class GameBuyAdBox : MonoBehaviour
{
	


    public  tk2dSprite targetsprite;

    public  tk2dButton targetspriteButton;

    public TextMesh coutndownText;

    public GameObject jumpcoin;


    public int lasttime = -10;

    private GameData gamedata;

	public bool isInternet = false;
	public bool isCachedAdAvailable = false;
    public bool enableState = true;


    public float waitADTime = 5f;


    /// <summary>
    /// Starts at -10 so that the first whole-second value the countdown reaches differs from it and
    /// is written to the text.
    /// </summary>
    private int WaitADLastTime = -10;

    private float currentWaitADTime = 0f;
	public string loadingADText = string.Empty;

    float checkInternetADTime = 2f;
    float currentCheckInternetADTime = 0f;

    void Start()
    {
		gamedata = GameData.Instance;

		loadingADText = GameTextData.Instance.GetText("loadingAD");


		isInternet = arcAndroidTools.IsInternetConnect();
		isCachedAdAvailable = GameADMgr.Instance.IsADAvailable ();

		if (isInternet && isCachedAdAvailable) 
        {
			// Start passes force so the colours and text are set even though enableState already
			// defaults to true.
			EnableSprite(true, true);
		}
		else
        {
			EnableSprite(false, true);
			gamedata.ResetADTime();
		}

    }

    void UpdateCheckInternetAD()
	{
		currentCheckInternetADTime += Time.deltaTime;
		// Adds up frame time and queries again once more than checkInternetADTime has passed; the
		// counter goes back to zero, so any overshoot is dropped.
		if (currentCheckInternetADTime > checkInternetADTime) {
			currentCheckInternetADTime = 0f;
			isInternet = arcAndroidTools.IsInternetConnect();
			isCachedAdAvailable = GameADMgr.Instance.IsADAvailable();
		}
	}

    void Update()
    {
		UpdateCheckInternetAD();
		if (isInternet && isCachedAdAvailable)  
        {
            EnableSprite(true);
        }
        else
        {
            EnableSprite(false);
        }
    }

    void EnableSprite(bool enable,bool force = false)
    {
        // Update calls this every frame, so without force it returns unless the state has actually
        // changed.
        if (enableState == enable && !force)
            return;

        enableState = enable;

        if (enable)
        {
			targetsprite.color = new Color(1.00f, 1.05f, 1f, 1f);
        }
        else
        {
            targetsprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		}

		jumpcoin.SetActive (enable);
		targetspriteButton.enabled = enable;

		// The "noad" text is shown only while the button is disabled and GiveCoinNoInternet is
		// false.
		if (!enable && !GameData.Instance.GiveCoinNoInternet)  {
            coutndownText.text = GameTextData.Instance.GetText("noad");
		}  else {
			coutndownText.text = string.Empty;
		}
    }

    void ShowAD()
    {
		GameBuySceneData.Instance.EnableUIMask(true);

        if (isInternet)
        {
            // The countdown is restored to waitADTime before each run.
            currentWaitADTime = waitADTime;
            StartCoroutine("IPlayAD");
        }
        else
        {
        }
    }


    public System.Collections.IEnumerator IPlayAD()
    {
        while (!GameADMgr.Instance.IsADAvailable())
        {
			currentWaitADTime -= Time.deltaTime;

			// The text changes only when the truncated whole second changes. With waitADTime 5,
			// the first frame gives 4.98, cast to 4, so it shows loadingADText + "4", then 3, 2,
			// 1, 0.
			if (WaitADLastTime != (int)currentWaitADTime)
			{
				WaitADLastTime = (int)currentWaitADTime;
				coutndownText.text = loadingADText + WaitADLastTime.ToString();
			}


			// This is the give-up path. The mask is lowered through the async call, so it takes
			// effect in GameBuySceneData's next Update.
			if (currentWaitADTime <= 0f)
			{
				coutndownText.text = string.Empty;
				gamedata.ResetADTime();
				GameBuySceneData.Instance.EnableUIMaskAsync(false);
				yield break;
			}
            // Yielding 0 waits one frame before the next check.
            yield return 0;
        }

        coutndownText.text = string.Empty;
        // The mask stays up on this path; GameBuySceneData's ad event handlers call
        // EnableUIMaskAsync(false).
        GameADMgr.Instance.PlayAD();

    }
}
