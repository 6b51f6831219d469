using UnityEngine;
using System.Collections;

public class TitleBtn : MonoBehaviour 
{
	public tk2dSprite GoogleIcon;
	public tk2dSprite FacebookIcon;
	
	AsyncOperation ao;
	
	void OnEnable()
	{
		GameGPS.onSignIn += GPSSignInCB;
	}
	
	void OnDisable()
	{
		GameGPS.onSignIn -= GPSSignInCB;
	}
	
	void Start()
	{
#if UNITY_IOS || UNITY_ANDROID
		if (GoogleIcon != null) {
			GoogleIcon.color = new Color(0.3f, 0.3f, 0.3f, 1);
			if (GameGPS.Instance.IsSignIn()) {
				GoogleIcon.color = new Color(1, 1, 1, 1);
			}
			else {
				GoogleIcon.color = new Color(0.3f, 0.3f, 0.3f, 1);
			}
		}
#endif
		
		if (FacebookIcon != null) {
			if (FB.IsLoggedIn) {
				FacebookIcon.color = new Color(1, 1, 1, 1);
			}
			else {
				FacebookIcon.color = new Color(0.3f, 0.3f, 0.3f, 1);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (ao != null)
		{
			if (ao.isDone || ao.progress >= 0.9f)
			{
				ao.allowSceneActivation = true;
				ao = null;
			}
		}
	}
	
	void Buy()
	{
		if (Application.isLoadingLevel)
			return;

		Application.LoadLevel("buy");
	}
	
	void Play()
	{
		Application.LoadLevel("game");
	}
	
	void Title()
	{
		Application.LoadLevel("title");
	}
	
	void FBLeaderBoard()
	{
		Application.LoadLevel("fbleaderboard");
	}
	
	void ShowLeaderBoard()
	{
#if UNITY_IOS || UNITY_ANDROID
		GameGPS.Instance.ShowLeaderboardUI();
#endif
	}
	
	IEnumerator GotoGame()
	{
		Application.LoadLevel("game");
		yield return null;
	}
	
	IEnumerator GotoBuy()
	{
		Application.LoadLevel("buy");
		yield return null;
	}
	
	IEnumerator GotoTitle()
	{
		Application.LoadLevel("title");
		yield return null;
	}
	
	public void GPSSignInCB(bool success) {
		if (GoogleIcon != null) {
			if (success) {
				GoogleIcon.color = new Color(1, 1, 1, 1);
			}
			else {
				GoogleIcon.color = new Color(0.3f, 0.3f, 0.3f, 1);
			}
		}
	}
}
