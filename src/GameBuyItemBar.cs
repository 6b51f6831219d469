/*
 * Runs one shop row for the item named by itemdata.sku. Start fills the labels from the saved
 * item, locks the row until MaxCkillCount reaches EnableKillCount, and calls SwitchBuyType.
 * SwitchBuyType shows the buy button for unbought items and the level-up button for bought ones
 * below GameCommon.maxLevel. ad trades CostCoin coins for one unit, and LvUp charges lvupCoin
 * times the current level. buy confirms and then starts the "goldkey" purchase; its result arrives
 * through PurchaseCheckEndEvent, which marks the item bought and refunds held units as coins.
 */
using UnityEngine;

public class GameBuyItemBar : MonoBehaviour
{
	public TextMesh desctextmesh;

	public tk2dUIToggleButton EqToggle;

    public GameObject Lock;
    
	public TextMesh itemhavetextmesh;

	public int CostCoin = 1;


	public TextMesh costtextmesh;

	public TextMesh unlockkillcounttextmesh;

    public int EnableKillCount;

	public TextMesh itemlevel;

    public int  lvupCoin = 1;

	public TextMesh itemlevelupcost;

	public tk2dSprite backsprite;

    public GameObject buybtn;

    public GameObject lvupbtn;

	public AudioClip equSound;


	/// <summary>
	/// Supplies the sku and display name; the live count, level and bought flag are read through
	/// GameData.GetItemData(itemdata.sku).
	/// </summary>
	public GameSaveData.ItemData itemdata = new GameSaveData.ItemData ();

    /// <summary>
    /// When false, the level label always reads "lvmax" and this code never switches the level-up
    /// button on.
    /// </summary>
    public bool CanLvUp = false;


	void OnEnable ()
	{
		GameGoogleIAP.buyPurchaseCheckEndEvent += PurchaseCheckEndEvent;
	}

	void OnDisable ()
	{
		GameGoogleIAP.buyPurchaseCheckEndEvent -= PurchaseCheckEndEvent;
        
    }

	// Use this for initialization
	void Start ()
	{
        desctextmesh.text = itemdata.DispleyName;

        CheckToggle();

		// The row stays locked while the best kill count is below EnableKillCount, for example 30
		// kills against a threshold of 50.
		if (GameData.Instance.gameSaveData.MaxCkillCount >= EnableKillCount)
        {
            Lock.SetActive(false);

        }
        else
        {
            Lock.SetActive(true);
        }


        GameSaveData.ItemData item = GameData.Instance.GetItemData(itemdata.sku);

        itemhavetextmesh.text  = "*" + item.count.ToString();

        costtextmesh.text = CostCoin.ToString();

        // The cost is lvupCoin times the current level, so lvupCoin 100 at level 2 shows 200.
        itemlevelupcost.text = (lvupCoin*item.lv).ToString();

        if (CanLvUp)
        {
            if (item.lv >= GameCommon.maxLevel)
            {
                itemlevel.text = GameTextData.Instance.GetText("lvmax");
            }
            else
            {
                itemlevel.text = item.lv.ToString();
            }
        }
        else
        {
            itemlevel.text = GameTextData.Instance.GetText("lvmax");
        }
        unlockkillcounttextmesh.text = EnableKillCount.ToString();

        SwitchBuyType();
    }

    void SwitchBuyType()
	{
		if (GameData.Instance.GetItemData (itemdata.sku).buy)
		{
			backsprite.color = new Color (0.98f, 0.83f, 0.25f, 1f);
			buybtn.SetActive(false);
            // Bought items hide the held-count label.
            itemhavetextmesh.text = string.Empty;

            if (CanLvUp)
            {
                GameSaveData.ItemData item = GameData.Instance.GetItemData(itemdata.sku);
                if (item.lv >= GameCommon.maxLevel)
                {
                    lvupbtn.SetActive(false);
                }
                else
                {
                    lvupbtn.SetActive(true);
                }
            }

		} else {
			backsprite.color = new Color(0.76f,0.56f,0.56f,1f);
			buybtn.SetActive(true);
            lvupbtn.SetActive(false);
        }
	}

	// Update is called once per frame
	void Update ()
	{
	
	}



	void buy()
	{
        if (arcAndroidTools.IsInternetConnect())
        {
            // Buying needs a connection; offline, the "nonet" dialog has no callback, so nothing
            // follows.
            GameYesNoDialog.Instance.ShowOnlyYesDialog(GameTextData.Instance.GetText("askbuy"), OnaskBuyYesNoRet);
        }
        else
        {
            GameYesNoDialog.Instance.ShowOnlyYesDialog(GameTextData.Instance.GetText("nonet"), null);
        }

    }
    public void OnaskBuyYesNoRet(GameYesNoDialog.Result result)
    {
        if (result == GameYesNoDialog.Result.YES)
        {
			// YES buys "goldkey" whatever this row's sku is; the outcome comes back through
			// PurchaseCheckEndEvent.
			GameGoogleIAP.Instance.BuyGoldKey();
        }
        else if (result == GameYesNoDialog.Result.NO)
        {

        }
    }


    void ad()
	{
		// Coins are spent and a unit added only when the balance covers CostCoin; the count label
		// is refreshed either way.
		if (GameData.Instance.gameSaveData.CoinCount >= CostCoin)
		{
			GameData.Instance.AddCoin (-CostCoin);
			GameData.Instance.AddItem (itemdata.sku, 1);
		}
		itemhavetextmesh.text = "*" + GameData.Instance.GetItemData (itemdata.sku).count.ToString ();
	}


    void LvUp()
    {

        GameSaveData.ItemData item=  GameData.Instance.GetItemData(itemdata.sku);

        // The cost uses the level before the raise, so level 3 with lvupCoin 100 costs 300.
        int cost = lvupCoin*item.lv;

        
        if (GameData.Instance.gameSaveData.CoinCount >= cost)
        {

            GameData.Instance.AddCoin(-cost);
            GameData.Instance.AddItemLevel(itemdata.sku);

            
            itemlevelupcost.text = (lvupCoin * item.lv).ToString();
        }

        // The max-level check runs even when the player could not pay, so the button hides as soon
        // as the level reaches GameCommon.maxLevel.
        if (item.lv >= GameCommon.maxLevel)
        {
            itemlevel.text = GameTextData.Instance.GetText("lvmax");
            lvupbtn.SetActive(false);
        }
        else
        {
            itemlevel.text = item.lv.ToString();
        }
    }
	void CheckToggle()
	{
		// Maps the four known skus to GameData's equipped flags; any other sku leaves the toggle
		// as it is.
		if (itemdata.sku == "doublejump")
		{
			EqToggle.IsOn = GameData.Instance.hasDoubleJump;
		}
		else if (itemdata.sku == "shield")
		{
			EqToggle.IsOn = GameData.Instance.hasShield;
		}
		else if (itemdata.sku == "finalline")
		{
			EqToggle.IsOn = GameData.Instance.hasKillRay;
		}
		else if (itemdata.sku == "headkill")
		{
			EqToggle.IsOn = GameData.Instance.hasHeadKill;
		}

	}

	public void OnEqToggle(tk2dUIToggleButton togglebtn)
	{
		
		if (togglebtn.IsOn)
		{
			GameData.Instance.EqItme(itemdata.sku,true);
			tk2dUIAudioManager.Instance.Play(equSound);
		}
		else
		{
			GameData.Instance.EqItme(itemdata.sku,false);
		}
		// Makes the scene's player object re-check its equipment after each toggle.
		GameBuySceneData.Instance.CheckPlayerEq ();
	}




	void PurchaseCheckEndEvent (OnePF.Purchase pe, bool success)
	{
		if (success)
		{
			// Every enabled row also matches "goldkey", so one successful goldkey purchase marks
			// all of them bought.
			if (pe.Sku == "goldkey" || pe.Sku == itemdata.sku)
			{
				GameSaveData.ItemData item = GameData.Instance.GetItemData (itemdata.sku);
				item.buy = true;
				SwitchBuyType ();
				GameData.Instance.AsyncSave ();
				// Held units are turned back into coins: CostCoin 50 with 3 units refunds 150, and
				// then the count is zeroed.
				GameData.Instance.AddCoin (CostCoin * item.count);
				item.count = 0;

			}


		} else {

			// Any failed check shows "verifyerr", whatever the sku.
			GameYesNoDialog.Instance.ShowOnlyYesDialog(GameTextData.Instance.GetText("verifyerr"), null);
		}
	}

}
