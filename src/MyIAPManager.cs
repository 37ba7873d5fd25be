/*
 * Connects the game to Unity IAP. The constructor registers six consumable product IDs and starts
 * initialization with this object as the listener, so the store reports back through the callbacks
 * below. OnInitialized keeps the controller, caches each product's localized store price in
 * ObscuredPrefs under its own ID, and refreshes the level's IAP text. OnPurchaseClicked records an
 * analytics event and asks the controller to buy, so it depends on OnInitialized having run first.
 * ProcessPurchase then credits the matching reward in ObscuredPrefs and reports the result to
 * LevelController, while OnPurchaseFailed logs the failure and reports it the same way.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

public class MyIAPManager : IStoreListener
{
    /// <summary>
    /// ProcessPurchase compares incoming IDs with these strings using an ordinal comparison, so
    /// each one must match the store's product ID exactly, character for character.
    /// </summary>
    public static string ZB_50 = "com.rensato.zack.zombiebucks50";
    public static string ZB_100 = "com.rensato.zack.zombiebucks100";
    public static string ZB_200 = "com.rensato.zack.zombiebucks200";
    public static string DEFRIBRILLATOR = "com.rensato.zack.defibrillator5";
    public static string PREMIUM_ARMOR = "com.rensato.zack.premiumarmor";
    public static string ENERGY_DRINKS = "com.rensato.zack.energydrinks";

    /// <summary>
    /// Set only in OnInitialized; until the store has initialized successfully, this field stays
    /// null.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;

    public MyIAPManager()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // All six products are Consumable, so each one can be bought again, and ProcessPurchase
        // delivers the reward on every purchase.
        builder.AddProduct(ZB_50, ProductType.Consumable);
        builder.AddProduct(ZB_100, ProductType.Consumable);
        builder.AddProduct(ZB_200, ProductType.Consumable);
        builder.AddProduct(DEFRIBRILLATOR, ProductType.Consumable);
        builder.AddProduct(PREMIUM_ARMOR, ProductType.Consumable);
        builder.AddProduct(ENERGY_DRINKS, ProductType.Consumable);

        // Initialization is asynchronous; the result comes back later through OnInitialized or
        // OnInitializeFailed on this instance.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

        // Each of the six blocks follows the same steps: look up the store product by ID and, if
        // the store returned it, save its localized price string under that same ID. A product the
        // store leaves out keeps its earlier saved price.
        string price = GameManager.Instance.GetLocalizedPrice(ZB_50);
        var q = controller.products.WithID(ZB_50);
        if (q != null)
        {
            price = q.metadata.localizedPriceString;
            ObscuredPrefs.SetString(ZB_50, price);
        }

        price = GameManager.Instance.GetLocalizedPrice(ZB_100);
        q = controller.products.WithID(ZB_100);
        if (q != null)
        {
            price = q.metadata.localizedPriceString;
            ObscuredPrefs.SetString(ZB_100, price);
        }

        price = GameManager.Instance.GetLocalizedPrice(ZB_200);
        q = controller.products.WithID(ZB_200);
        if (q != null)
        {
            price = q.metadata.localizedPriceString;
            ObscuredPrefs.SetString(ZB_200, price);
        }

        price = GameManager.Instance.GetLocalizedPrice(DEFRIBRILLATOR);
        q = controller.products.WithID(DEFRIBRILLATOR);
        if (q != null)
        {
            price = q.metadata.localizedPriceString;
            ObscuredPrefs.SetString(DEFRIBRILLATOR, price);
        }

        price = GameManager.Instance.GetLocalizedPrice(PREMIUM_ARMOR);
        q = controller.products.WithID(PREMIUM_ARMOR);
        if (q != null)
        {
            price = q.metadata.localizedPriceString;
            ObscuredPrefs.SetString(PREMIUM_ARMOR, price);
        }

        price = GameManager.Instance.GetLocalizedPrice(ENERGY_DRINKS);
        q = controller.products.WithID(ENERGY_DRINKS);
        if (q != null)
        {
            price = q.metadata.localizedPriceString;
            ObscuredPrefs.SetString(ENERGY_DRINKS, price);
        }

        // Writes all the cached prices to storage in one call, after the six values have been set.
        ObscuredPrefs.Save();

        // LevelController.Instance can be null when no level is loaded, so the price text is
        // refreshed only when one exists.
        if (LevelController.Instance != null)
        {
            LevelController.Instance.UpdateIAPText();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logs the reason; the controller and extensions remain unset.
        Debug.LogError("Failed to initialize purchases! Reason: " + error);
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.LogError(string.Format("OnPurchaseFailed. Product '{0}' PurchaseFailureReason: '{1}'",
                i.definition, p.ToString()));

        // The analytics payload holds the product ID and the failure reason, plus the default
        // fields that GameManager adds.
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("ProductId", i.definition.id);
        eventData.Add("Error", p.ToString());

        GameManager.Instance.AddDefaultAnalytics(eventData);
        GameManager.Instance.SendCustomAnalyticsEvent("PURCHASE_FAILED", eventData);

        if (LevelController.Instance != null)
        {
            // An empty ID together with false tells the level that the purchase did not go
            // through.
            LevelController.Instance.PurchaseFinished(string.Empty, false);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("ProductId", e.purchasedProduct.definition.id);

        GameManager.Instance.AddDefaultAnalytics(eventData);
        // Unlike the click and failure events, this event goes directly to Analytics.CustomEvent
        // rather than through GameManager.
        Analytics.CustomEvent("PURCHASE", eventData);

        if (string.Equals(e.purchasedProduct.definition.id, ZB_50, System.StringComparison.Ordinal))
        {
            // Example: with a saved Gem count of 30, this purchase stores 80. Save runs right
            // away, so the credit is written as soon as it is granted.
            ObscuredPrefs.SetInt("Gem", ObscuredPrefs.GetInt("Gem") + 50);
            ObscuredPrefs.Save();

            if (LevelController.Instance != null)
            {
                LevelController.Instance.PurchaseFinished(e.purchasedProduct.definition.id, true);
            }
        }
        else if (string.Equals(e.purchasedProduct.definition.id, ZB_100, System.StringComparison.Ordinal))
        {
            ObscuredPrefs.SetInt("Gem", ObscuredPrefs.GetInt("Gem") + 100);
            ObscuredPrefs.Save();

            if (LevelController.Instance != null)
            {
                LevelController.Instance.PurchaseFinished(e.purchasedProduct.definition.id, true);
            }
        }
        else if (string.Equals(e.purchasedProduct.definition.id, ZB_200, System.StringComparison.Ordinal))
        {
            ObscuredPrefs.SetInt("Gem", ObscuredPrefs.GetInt("Gem") + 200);
            ObscuredPrefs.Save();

            if (LevelController.Instance != null)
            {
                LevelController.Instance.PurchaseFinished(e.purchasedProduct.definition.id, true);
            }
        }
        else if (string.Equals(e.purchasedProduct.definition.id, DEFRIBRILLATOR, System.StringComparison.Ordinal))
        {
            // Each purchase adds 5 to the saved Defibrillator count.
            ObscuredPrefs.SetInt("Defibrillator", ObscuredPrefs.GetInt("Defibrillator") + 5);
            ObscuredPrefs.Save();

            if (LevelController.Instance != null)
            {
                LevelController.Instance.PurchaseFinished(e.purchasedProduct.definition.id, true);
            }
        }
        else if (string.Equals(e.purchasedProduct.definition.id, ENERGY_DRINKS, System.StringComparison.Ordinal))
        {
            // Each purchase adds 5 to the saved Drink count.
            ObscuredPrefs.SetInt("Drink", ObscuredPrefs.GetInt("Drink") + 5);
            ObscuredPrefs.Save();

            if (LevelController.Instance != null)
            {
                LevelController.Instance.PurchaseFinished(e.purchasedProduct.definition.id, true);
            }
        }
        else if (string.Equals(e.purchasedProduct.definition.id, PREMIUM_ARMOR, System.StringComparison.Ordinal))
        {
            //шлем
            string freeSlot = LevelController.Instance.inventory.GetFreeSlot();
            // The three armor pieces are written in order (helmet, legs, torso); each name goes
            // under the slot key returned by the GetFreeSlot call just before it.
            ObscuredPrefs.SetString(freeSlot, "ArmorPHelm_1");
            ObscuredPrefs.Save();
            //поножи
            freeSlot = LevelController.Instance.inventory.GetFreeSlot();
            ObscuredPrefs.SetString(freeSlot, "ArmorPLegs_1");
            ObscuredPrefs.Save();
            //нагрудник
            freeSlot = LevelController.Instance.inventory.GetFreeSlot();
            ObscuredPrefs.SetString(freeSlot, "ArmorPTorso_1");
            ObscuredPrefs.Save();

            if (LevelController.Instance != null)
            {
                LevelController.Instance.PurchaseFinished(e.purchasedProduct.definition.id, true);
            }
        }
        else
        {
            // Product IDs not listed above are logged, and the level is told that the purchase
            // failed.
            Debug.LogError(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", e.purchasedProduct.definition));
            if (LevelController.Instance != null)
            {
                LevelController.Instance.PurchaseFinished(string.Empty, false);
            }
        }

        // Every branch, including unknown products, returns Complete, which tells the store that
        // the transaction is finished and should not be delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseClicked(string productId)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("ProductId", productId);

        GameManager.Instance.AddDefaultAnalytics(eventData);
        GameManager.Instance.SendCustomAnalyticsEvent("PURCHASE_CLICKED", eventData);

        // The purchase result arrives later, through ProcessPurchase or OnPurchaseFailed.
        controller.InitiatePurchase(productId);
    }
}
