/*
 * Registers every pack in the four lists as a Unity IAP product, starts billing once, and grants a
 * pack's coins and cartridges when a purchase completes. Init is guarded by storeController and
 * initializing, and OnInitialized or OnInitializeFailed clears the flag. Purchase hands the id to
 * the store controller, whose answer arrives in ProcessPurchase or OnPurchaseFailed. Both of these
 * end in Answer, as does Purchase itself when the store is not ready. Answer also passes a starter
 * pack's result to the matching StoreMenuHandler confirmation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store's in-app packs and the billing behind them; every purchase reports whether it went
/// through, to the cosmetics menu for a cosmetic pack and to the store for the others.
/// </summary>
public class IAPManager : Singleton<IAPManager>, IStoreListener
{
    [System.Serializable]
    public class Pack
    {
        public string ProductId;
        public ProductType type;
        /// <summary>
        /// coin and cartridge are the amounts ProcessPurchase grants; a zero amount is skipped.
        /// </summary>
        public int coin;
        public int cartridge;

        public Pack(string productId, ProductType type, int coin, int cartridge)
        {
            ProductId = productId;
            this.type = type;
            this.coin = coin;
            this.cartridge = cartridge;
        }
    }

    public List<Pack> PromoPacks = new List<Pack>
    {
        new Pack("alvavo_iappromo01", ProductType.Consumable, 5000, 50),
        new Pack("alvavo_iappromo02", ProductType.Consumable, 15000, 150)
    };
    public List<Pack> TapePacks = new List<Pack>
    {
        new Pack("alvavo_iaptape01", ProductType.Consumable, 0, 100),
        new Pack("alvavo_iaptape02", ProductType.Consumable, 0, 550),
        new Pack("alvavo_iaptape03", ProductType.Consumable, 0, 1200)
    };
    /// <summary>
    /// Starter and cosmetic packs grant no currency here (both amounts 0), are non-consumable, and
    /// reach the game only through Answer.
    /// </summary>
    public List<Pack> StarterPacks = new List<Pack>
    {
        new Pack("alvavo_iapstarter01", ProductType.NonConsumable, 0, 0),
        new Pack("alvavo_iapstarter02", ProductType.NonConsumable, 0, 0),
        new Pack("alvavo_iapstarter03", ProductType.NonConsumable, 0, 0)
    };
    public List<Pack> CosmeticsPacks = new List<Pack>
    {
        new Pack("alvavo_iapcosmetic01", ProductType.NonConsumable, 0, 0),
        new Pack("alvavo_iapcosmetic02", ProductType.NonConsumable, 0, 0),
        new Pack("alvavo_iapcosmetic03", ProductType.NonConsumable, 0, 0),
        new Pack("alvavo_iapcosmetic04", ProductType.NonConsumable, 0, 0)
    };

    public System.Action<bool> onInAppPuchased;
    public System.Action<bool> onInAppPuchasedCosmetic;

    private IStoreController storeController;
    private IExtensionProvider storeExtensions;
    private bool initializing;

    public static void Init()
    {
        // Returns while a start is pending or already done, so repeated calls do not register the
        // products twice.
        if (Instance.storeController != null || Instance.initializing)
            return;

        Instance.initializing = true;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (List<Pack> packs in Instance.AllPacks())
        {
            foreach (Pack pack in packs)
            {
                builder.AddProduct(pack.ProductId, pack.type);
            }
        }
        // Completes asynchronously in OnInitialized or OnInitializeFailed; both clear
        // initializing, so after a failure Init can try again.
        UnityPurchasing.Initialize(Instance, builder);
    }

    public static void Purchase(string productId)
    {
        if (Instance.storeController == null)
        {
            Debug.Log("Store not initialized: " + productId);
            // Answers with failure at once, so the screen that asked still gets a result when
            // there is no store.
            Instance.Answer(productId, false);
            return;
        }
        Instance.storeController.InitiatePurchase(productId);
    }

    public string GetLocalizedPrice(string productId)
    {
        // Gives an empty string while the store is not ready or the id is not a registered
        // product.
        Product product = storeController == null ? null : storeController.products.WithID(productId);
        return product == null ? string.Empty : product.metadata.localizedPriceString;
    }

    /// <summary>
    /// Returns whether the product holds a receipt; false when the store is not initialized or the
    /// id is unknown.
    /// </summary>
    public bool GetNumberBought(string productId)
    {
        Product product = storeController == null ? null : storeController.products.WithID(productId);
        return product != null && product.hasReceipt;
    }

    public void RestorePurchases()
    {
        // Does nothing until initialization has succeeded; the restore goes through Apple's
        // extension.
        if (storeExtensions == null)
            return;
        storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
        {
            Debug.Log("Restore purchases: " + result);
        });
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        initializing = false;
        storeController = controller;
        storeExtensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        initializing = false;
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;
        Pack pack = FindPack(productId);
        // An id found in no list still completes and is answered as a success, with nothing
        // granted.
        if (pack != null && pack.coin > 0)
            Singleton<CurrencyManager>.Instance.GrantCurrency(pack.coin, CurrencyType.COIN);
        if (pack != null && pack.cartridge > 0)
            Singleton<CurrencyManager>.Instance.GrantCurrency(pack.cartridge, CurrencyType.CARTRIDGE);

        Answer(productId, true);
        // Complete tells Unity IAP the purchase is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + " " + failureReason);
        Answer(product.definition.id, false);
    }

    void Answer(string productId, bool successful)
    {
        // A cosmetic id goes only to onInAppPuchasedCosmetic; every other id, unknown ones
        // included, goes to onInAppPuchased.
        System.Action<bool> callback = CosmeticsPacks.Exists(p => p.ProductId == productId) ? onInAppPuchasedCosmetic : onInAppPuchased;
        if (callback != null)
            callback(successful);

        // A starter pack is unlocked by the store screen, one answer per pack.
        int starter = StarterPacks.FindIndex(p => p.ProductId == productId);
        // The scene search runs only for starter ids. For example, alvavo_iapstarter02 gives index
        // 1, which selects OnConfirmStarterPack2Purchase in the array below.
        StoreMenuHandler store = starter < 0 ? null : FindObjectOfType<StoreMenuHandler>();
        if (store != null)
            new System.Action<bool>[] { store.OnConfirmStarterPack1Purchase, store.OnConfirmStarterPack2Purchase, store.OnConfirmStarterPack3Purchase }[starter](successful);
    }

    Pack FindPack(string productId)
    {
        foreach (List<Pack> packs in AllPacks())
        {
            Pack pack = packs.Find(p => p.ProductId == productId);
            if (pack != null)
                return pack;
        }
        return null;
    }

    List<Pack>[] AllPacks()
    {
        // FindPack searches in this order and takes the first list that holds the id.
        return new[] { PromoPacks, TapePacks, StarterPacks, CosmeticsPacks };
    }
}
