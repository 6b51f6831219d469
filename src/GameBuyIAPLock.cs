/*
 * Shows buynode until a purchase is owned. Start hides it if the "doublejump" item is bought, and
 * a successful "goldkey" purchase check hides it later.
 */
using UnityEngine;

public class GameBuyIAPLock : MonoBehaviour
{



    public GameObject buynode;


	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable means only enabled objects receive
		// purchase results.
		GameGoogleIAP.buyPurchaseCheckEndEvent += PurchaseCheckEndEvent;
	}

	void OnDisable()
	{
		GameGoogleIAP.buyPurchaseCheckEndEvent -= PurchaseCheckEndEvent;
        
    }

	// Use this for initialization
	void Start ()
	{
		if (GameData.Instance.GetItemData ("doublejump").buy == true) {
			buynode.SetActive(false);
		} else {
			buynode.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void PurchaseCheckEndEvent (OnePF.Purchase pe, bool success)
	{
		if (success)
		{
			if (pe.Sku == "goldkey")
			{
				 buynode.SetActive(false);
			}


		}
	}

}
