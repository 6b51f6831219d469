/*
 * Draws a column of immediate-mode GUI buttons, but only while the scene named "backdoor" is
 * loaded. The buttons query or buy the "goldkey" product, call UnBuyGoldKey, save, load or reset
 * the game data, add coins or kills, or raise item levels. GotoBackDoor loads that scene.
 */
using UnityEngine;

public class GameBackDoor : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    void GotoBackDoor()
    {
        Application.LoadLevel("backdoor");
    }
	void OnGUI()
    {
        // OnGUI runs in whatever scene holds this object, so every other scene returns here and
        // draws nothing.
        if (Application.loadedLevelName != "backdoor")
            return;

        float startY = 5;
        float startX = 5;
		// The width is 160 when either screen side is at least 800 pixels and 80 otherwise; the
		// height is 50 in both cases.
		float buttonwith = (Screen.width>=800||Screen.height >=800)?160:80;
        float buttonHeight = (Screen.width >= 800 || Screen.height >= 800) ? 50 : 50;

        float space = buttonHeight;

        startY = 5;
        if (GUI.Button(new Rect(startX, startY, buttonwith, buttonHeight), "back"))
            Application.LoadLevel("title");


        // startY is advanced by one button height before each rectangle is built, so the buttons
        // sit at y 5, 55, 105 and so on.
        if (GUI.Button(new Rect(startX, startY += space, buttonwith, buttonHeight), "QueryInv"))
            OnePF.OpenIAB.queryInventory(new string[]{"goldkey"});


        if (GUI.Button(new Rect(startX, startY += space, buttonwith, buttonHeight), "Purchaset"))
            OnePF.OpenIAB.purchaseProduct("goldkey", string.Empty);
		
		if (GUI.Button(new Rect(startX, startY += space, buttonwith, buttonHeight), "Consume"))
			GameGoogleIAP.Instance.UnBuyGoldKey();


        if (GUI.Button(new Rect(startX, startY += space, buttonwith, buttonHeight), "Save"))
            GameData.Instance.Save();

        if (GUI.Button(new Rect(startX, startY += space, buttonwith, buttonHeight), "Load"))
            GameData.Instance.Load();

        if (GUI.Button(new Rect(startX, startY += space, buttonwith, buttonHeight), "Delete"))
            GameData.Instance.NewData();

        if (GUI.Button(new Rect(startX, startY += space, buttonwith, buttonHeight), "GetCoin"))
            GameData.Instance.gameSaveData.CoinCount += 100;

        if (GUI.Button(new Rect(startX, startY += space, buttonwith, buttonHeight), "GetKill"))
            GameData.Instance.gameSaveData.MaxCkillCount += 10;

        if (GUI.Button(new Rect(startX, startY += space, buttonwith, buttonHeight), "lv+"))
        {
            // Adds one level to every item in the save data.
            foreach (var item in GameData.Instance.gameSaveData.items)
            {
                item.lv = item.lv + 1;
            }
        }

    }

}
