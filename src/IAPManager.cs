using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Wraps Unity IAP. It registers the episode unlocks, pushes prices to Configuration, and allows
/// one purchase or restore at a time through transactionLocked.
/// </summary>
public class IAPManager : IStoreListener {
    private IStoreController _controller;
    private IExtensionProvider _extensions;
    private bool _init;

    /// <summary>
    /// True from construction until OnInitialized, and from each Buy or restore until the store
    /// answers. Buy and RestorePurchases refuse while it is set.
    /// </summary>
    public bool transactionLocked;

    /// <summary>
    /// Itemized IDs of items that aren't available in the store
    /// </summary>
    public List<string> unavailableItems = new List<string>();
    public string initError = string.Empty;
    // defined here so that OnPurchaseSuccess can continue the game flow.
    private readonly ConfigurationBuilder _builder;

    /// <summary>
    /// Holds only the handler from the latest Buy. ProcessPurchase and OnPurchaseFailed call it
    /// without clearing it.
    /// </summary>
    private System.Action _purchaseCompleteCallback;

    public IAPManager() {
        DebugUtils.LogGreen("[IAPManager] Initializing IAP manager", DebugSettings.VerboseDebugging);

        // Create a builder, first passing in a suite of Unity provided stores.
        _builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add product entitlements linked to localization on IAP dashboard and table data for iOS / Google Play

        // Some arrangement required for Google - localization IDs are not linked the same as Apple, so
        // we need to manually override the android item IDs in order to make the item names match the Google-specific configuration
        AddPurchasableItemToBuilder("chapterTwoUnlocked", IAPForIos.episode2Unlock, "chapter_2_unlock");
        AddPurchasableItemToBuilder("chapterThreeUnlocked", IAPForIos.episode3Unlock, "chapter_3_unlock");
        AddPurchasableItemToBuilder("chapterFourUnlocked", IAPForIos.episode4Unlock, "chapter_4_unlock");
        AddPurchasableItemToBuilder("chapterFiveUnlocked", IAPForIos.episode5Unlock, "chapter_5_unlock");
        AddPurchasableItemToBuilder("chapterSixUnlocked", IAPForIos.episode6Unlock, "chapter_6_unlock");
        AddPurchasableItemToBuilder("chapterSevenUnlocked", IAPForIos.episode7Unlock, "chapter_7_unlock");
        AddPurchasableItemToBuilder("chapterTwoDiscountedUnlocked", IAPForIos.episode2DiscountedUnlock, "chapter_2_discounted_unlock");

        // Locked until OnInitialized so no purchase can start before the controller exists.
        transactionLocked = true;
        UnityPurchasing.Initialize(this, _builder);
    }

    public void OnInitialized(IStoreController in_controller, IExtensionProvider in_extensions) {
        DebugUtils.LogGreen("[IAPManager] Init complete", true);
        transactionLocked = false;
        _controller = in_controller;
        _extensions = in_extensions;
        // Prices are pushed before _init is set, so enabled turns true only after Configuration
        // has them.
        UpdatePrices();
        _init = true;
    }

    /// <summary>
    /// Needs _controller, so it is valid only after OnInitialized. These ids must stay the same as
    /// those given to AddPurchasableItemToBuilder. Success refreshes prices and failure is recorded
    /// in initError.
    /// </summary>
    public void ReloadItems() {
        Debug.Log("Refreshing items");
        HashSet<ProductDefinition> newProductDefinitions = new HashSet<ProductDefinition>();
        newProductDefinitions.Add(new ProductDefinition("chapterTwoUnlocked", ProductType.NonConsumable));
        newProductDefinitions.Add(new ProductDefinition("chapterThreeUnlocked", ProductType.NonConsumable));
        newProductDefinitions.Add(new ProductDefinition("chapterFourUnlocked", ProductType.NonConsumable));
        newProductDefinitions.Add(new ProductDefinition("chapterFiveUnlocked", ProductType.NonConsumable));
        newProductDefinitions.Add(new ProductDefinition("chapterSixUnlocked", ProductType.NonConsumable));
        newProductDefinitions.Add(new ProductDefinition("chapterSevenUnlocked", ProductType.NonConsumable));
        newProductDefinitions.Add(new ProductDefinition("chapterTwoDiscountedUnlocked", ProductType.NonConsumable));
        _controller.FetchAdditionalProducts(newProductDefinitions, UpdatePrices, OnInitializeFailed);
    }

    private void UpdatePrices() {
        // Runs after init and after each ReloadItems, so unavailableItems can hold the same id
        // more than once. Callers only use Contains.
        foreach (Product product in _controller.products.all) {
            int episodeNumber = EpisodeNumberFromLocalizedTitle(product);
            // A product with no title gives episode -1, and its price is passed on anyway.
            Configuration.UpdatePriceForEpisode(episodeNumber, product.metadata.localizedPriceString);

            // Did IAP report that the purchase was successfully initialized?
            bool canPurchase = product.metadata != null && product.definition.enabled;
            if (canPurchase) {
                string metadata = "Price: " + product.metadata.localizedPriceString +
                                  " Title: " + product.metadata.localizedTitle;
                Debug.Log("Item details loaded: " + product.definition.id + " - " + metadata + " Available for purchase: " + product.availableToPurchase);
            } else {
                Debug.Log("IAP Unavailable: " + product.definition.id);
                unavailableItems.Add(product.definition.id);
            }
        }
    }

    /// <summary>
    /// Reads the title's last character as one digit. A title ending in '4' gives 52 - 48 = 4, so
    /// only episodes 0 to 9 can be expressed.
    /// </summary>
    private static int EpisodeNumberFromLocalizedTitle(Product in_product) {
        // A product the store doesn't have comes with an empty title, and no episode.
        if (string.IsNullOrEmpty(in_product.metadata.localizedTitle)) {
            return -1;
        }
        char lastCharacterFromTitle = in_product.metadata.localizedTitle[in_product.metadata.localizedTitle.Length - 1];
        int episodeNumber = lastCharacterFromTitle - '0';
        return episodeNumber;
    }

    public void OnInitializeFailed(InitializationFailureReason in_error) {
        DebugUtils.LogRed("IAP INIT FAILED: " + in_error, true);
        initError = in_error.ToString();
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs in_eventArgs) {
        transactionLocked = false;
        if (in_eventArgs.purchasedProduct.definition == null) {
            Debug.Log("in_eventArgs.purchasedProduct.definition is null");
        }

        // Recorded before the callback runs, because the menus' OnBuyComplete decides success by
        // reading this unlock status.
        IAPUtils.SetUnlockStatusForEpisode(in_eventArgs.purchasedProduct.definition.id, true);

        // Obviously our approach to this  would not work for a larger
        // project, as it uses a single anonymous method callback as
        // the termination point of the application logic.

        if (_purchaseCompleteCallback != null) {
            _purchaseCompleteCallback();
        }


        // Return a flag indicating whether this product has completely been received, or if the application needs
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still
        // saving purchased products to the cloud, and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product in_product, PurchaseFailureReason in_failure) {
        AlertBox.Show("Unable to complete purchase\r\nError: " + in_failure, null, "OK");
        transactionLocked = false;
        // The completion handler runs on failure too. The menus then find no unlock and show "No
        // purchase made."
        if (_purchaseCompleteCallback != null) {
            _purchaseCompleteCallback();
        }
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
    }

    public bool enabled {
        get { return _init; }
    }

    /// <summary>
    /// Returns without calling the handler when IAP is not initialized or a transaction is locked.
    /// </summary>
    public void Buy(string in_purchasable, System.Action in_onCompleteHandler) {
        if (!_init) {
            Debug.Log("IAP not initialized");
            return;
        }

        if (transactionLocked) {
            DebugUtils.LogRed("[IAPManager] Locked due to transaction", true);
            AlertBox.Show("Please wait until the current transaction completes", null, "OK");
            return;
        }

        // This id is unlocked locally with no store transaction, and the handler runs at once.
        if (in_purchasable == "bonusChapter1Unlocked") {
            IAPUtils.SetUnlockStatusForEpisode(in_purchasable, true);
            in_onCompleteHandler();
            return;
        }

        // Locked before InitiatePurchase. ProcessPurchase or OnPurchaseFailed releases the lock.
        transactionLocked = true;

        // Handler that is called when purchase process completes
        _purchaseCompleteCallback = in_onCompleteHandler;

        _controller.InitiatePurchase(in_purchasable);
    }


    /// <summary>
    /// Uses the Apple extension. The lock is released once the result alert is shown, not when it
    /// is dismissed. The callback runs only on success, after OK.
    /// </summary>
    public void RestorePurchases(System.Action in_onRestoreCallBack) {

        if (transactionLocked) {
            AlertBox.Show("Please wait until the current transaction completes", null, "OK");
            return;
        }

        transactionLocked = true;
        Debug.Log("Triggering restore purchases");

        // Fetch the Apple store-specific subsystem, and call its RestoreTransactions method.
        IAppleExtensions apple = _extensions.GetExtension<IAppleExtensions>();
        apple.RestoreTransactions(restoreOutcome => {
            if (restoreOutcome) {
                AlertBox.Show("Purchases have been restored.", () => {
                   if (in_onRestoreCallBack != null) {
                       in_onRestoreCallBack();
                   }
                }, "OK");
            } else {
                AlertBox.Show("Unable to restore purchases at this time", null, "OK");
            }
            transactionLocked = false;
        });
    }

    /// <summary>
    /// Returns an empty string when no product has this id.
    /// </summary>
    public string GetPriceForPurchaseItem(string in_purchaseableItem) {
        foreach (Product purchaseable in _controller.products.all) {
            if (purchaseable.definition.id == in_purchaseableItem) {
                return purchaseable.metadata.localizedPriceString;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Registers one non-consumable under a shared id, with separate ids for the App Store and
    /// Google Play.
    /// </summary>
    private void AddPurchasableItemToBuilder(string in_itemID, string in_iosItemID, string in_androidItemID) {
        IDs storeIdentifiers;
        storeIdentifiers = new IDs();
        storeIdentifiers.Add(in_iosItemID, AppleAppStore.Name);
        storeIdentifiers.Add(in_androidItemID, GooglePlay.Name);
        _builder.AddProduct(in_itemID, ProductType.NonConsumable, storeIdentifiers);
    }

}
