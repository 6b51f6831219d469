// Stand-in for the OnePF OpenIAB billing plug-in. It answers unpaid: a purchase fails unless a test
// has recorded that sku with OpenIAB.RecordPurchase. Events are raised synchronously inside the call.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public class Purchase
    {
        public Purchase(string sku, string developerPayload)
        {
            Sku = sku;
            DeveloperPayload = developerPayload;
        }

        public string Sku { get; }
        public string DeveloperPayload { get; }
    }

    public class Inventory
    {
        internal readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

        public Purchase GetPurchase(string sku) => purchases.GetValueOrDefault(sku);
    }

    public static class OpenIABEventManager
    {
        public static Action<Inventory> queryInventorySucceededEvent;
        public static Action<string> queryInventoryFailedEvent;
        public static Action<Purchase> purchaseSucceededEvent;
        public static Action<int, string> purchaseFailedEvent;
        public static Action<Purchase> consumePurchaseSucceededEvent;
        public static Action<string> consumePurchaseFailedEvent;
    }

    public static class OpenIAB
    {
        // sku -> the payload the test gave (null: the one asked for at purchase).
        static readonly Dictionary<string, string> recorded = new Dictionary<string, string>();
        static readonly Dictionary<string, Purchase> bought = new Dictionary<string, Purchase>();

        // Stand-in only: a test's own record of a paid purchase. Nothing else makes the store pay.
        public static void RecordPurchase(string sku, string payload = null)
        {
            recorded[sku] = payload;
            bought.Remove(sku);
        }

        public static void queryInventory(string[] skus)
        {
            Inventory inventory = new Inventory();
            foreach (string sku in recorded.Keys)
                inventory.purchases[sku] = bought.GetValueOrDefault(sku) ?? new Purchase(sku, recorded[sku]);
            OpenIABEventManager.queryInventorySucceededEvent?.Invoke(inventory);
        }

        public static void purchaseProduct(string sku, string payload = "")
        {
            if (sku == null || !recorded.TryGetValue(sku, out string given))
            {
                OpenIABEventManager.purchaseFailedEvent?.Invoke(6, "Purchase not paid: " + sku);
                return;
            }
            Purchase p = new Purchase(sku, given ?? payload);
            bought[sku] = p;
            OpenIABEventManager.purchaseSucceededEvent?.Invoke(p);
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (purchase == null || !recorded.Remove(purchase.Sku))
            {
                OpenIABEventManager.consumePurchaseFailedEvent?.Invoke("Item not owned");
                return;
            }
            bought.Remove(purchase.Sku);
            OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke(purchase);
        }
    }
}
