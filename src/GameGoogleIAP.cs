using UnityEngine;
using OnePF;

/// <summary>
/// Kept across scenes. Google Play billing for the "goldkey" unlock, through OpenIAB.
/// </summary>
public class GameGoogleIAP : MonoBehaviour
{
    public static GameGoogleIAP Instance;

    /// <summary>
    /// A finished purchase and whether it passed the check (sku and payload).
    /// </summary>
    public static event System.Action<Purchase, bool> buyPurchaseCheckEndEvent;

    const string SKU_GOLDKEY = "goldkey";

    // The owned goldkey purchase, null when not owned.
    Purchase goldKeyPurchase;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void OnEnable()
    {
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
    }

    void OnDisable()
    {
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
    }

    void Start()
    {
        OpenIAB.queryInventory(new string[] { SKU_GOLDKEY });
    }

    /// <summary>
    /// The payload is the device id, so the purchase only checks out on this device.
    /// </summary>
    public void BuyGoldKey()
    {
        OpenIAB.purchaseProduct(SKU_GOLDKEY, SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// Consumes the owned goldkey (debug), so the items lock again.
    /// </summary>
    public void UnBuyGoldKey()
    {
        if (goldKeyPurchase != null)
            OpenIAB.consumeProduct(goldKeyPurchase);
    }

    void queryInventorySucceededEvent(Inventory inventory)
    {
        GameData.Instance.CheckOwnedItems(inventory);
        GameData.Instance.Save();
        goldKeyPurchase = inventory.GetPurchase(SKU_GOLDKEY);
    }

    void purchaseSucceededEvent(Purchase purchase)
    {
        if (purchase.Sku == SKU_GOLDKEY)
            goldKeyPurchase = purchase;
        if (buyPurchaseCheckEndEvent != null)
            buyPurchaseCheckEndEvent(purchase, purchase.Sku == SKU_GOLDKEY && purchase.DeveloperPayload == SystemInfo.deviceUniqueIdentifier);
    }

    void purchaseFailedEvent(int errorCode, string error)
    {
        GameYesNoDialog.Instance.ShowOnlyYesDialog(GameTextData.Instance.GetText("storeerr"), null);
    }

    void consumePurchaseSucceededEvent(Purchase purchase)
    {
        goldKeyPurchase = null;
        OpenIAB.queryInventory(new string[] { SKU_GOLDKEY });
    }
}
