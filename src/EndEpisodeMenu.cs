/*
 * Runs the screen shown after an episode ends. It computes the next episode number from the
 * current save. Dismissing the title card then shows the end-game panel, advances at once if that
 * episode is unlocked, or shows the purchase panel. Purchases go through OptionBox confirmations
 * into AppGlobal.instance.iap.Buy with OnBuyComplete as the callback. That callback rechecks the
 * unlock status and, on success, points the save at the start of the next episode and loads Game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndEpisodeMenu : SceneBase, IPurchaseMenu {

    private int _nextEpisode;
    private string _purchaseItemForSelectedEpisode;
    private bool _discountAvailable;

    [Header("References")]
    public GameObject purchaseNeededDisplay;
    public GameObject endGameDisplay;
    public Button dismissTitleCardButton;

    private void Start() {
        androidBackButtonCallback = GoToEpisodes;
        // For example, finishing episode 3 gives _nextEpisode 4, and the item id for 4 is looked
        // up once here without the discount.
        _nextEpisode = Configuration.NumberForEpisode(SaveFile.CurrentEpisode) + 1;
        _purchaseItemForSelectedEpisode = Configuration.PurchasableItemForEpisode(_nextEpisode, false);
        purchaseNeededDisplay.SetActive(false);
        endGameDisplay.SetActive( false );
        dismissTitleCardButton.interactable = true;
    }

    private void InitializePurchaseMenu() {
        purchaseNeededDisplay.SetActive(true);
    }

    private void InitializeEndGameMenu() {
        endGameDisplay.SetActive( true );
    }

    public void DismissTitleCard() {
        // Disabling the button first stops a second tap from running this again. Any number above
        // 9 means there is no further episode.
        dismissTitleCardButton.interactable = false;

        if ( _nextEpisode > 9 ) {
            InitializeEndGameMenu();
            return;
        }

        if ( IAPUtils.GetUnlockStatusForEpisodeNumber( _nextEpisode ) ) {
            AdvanceToNextEpisode();
        } else {
            InitializePurchaseMenu();
        }
    }

    public void BuyEpisode() {
        // _discountAvailable is set only by BuyDiscountedChapterAfterCompletedVideo, so the
        // discounted path applies to episode 2 after that call.
        if ( _discountAvailable && _nextEpisode == 2 ) {
            BuyEpisodeWithDiscount();
        } else {
            OptionBox.Show( "Purchase Longtory\nEpisode " + _nextEpisode + "?",
                delegate { AppGlobal.instance.iap.Buy( _purchaseItemForSelectedEpisode, OnBuyComplete ); },
                null, "OK", "Cancel" );
        }
    }

    public void BuyEpisodeWithDiscount() {
        OptionBox.Show( "<b>S A V E  50 %</b>\nPurchase LongStory\nEpisode " + 2 + "? ",
            BuyWithDiscountRoutine,
            null, "OK", "Cancel" );

    }

    private void BuyWithDiscountRoutine() {
        string purchasableItem = Configuration.PurchasableItemForEpisode( 2, true ); ;
        AppGlobal.instance.iap.Buy( purchasableItem, OnBuyComplete );
        _discountAvailable = false;
    }

    public void BuyBundle() {
        OptionBox.Show( "<b>S A V E !</B>\nPurchase LongStory\nAll Episode Bundle ?",
            delegate { AppGlobal.instance.iap.Buy( "bundleUnlocked", OnBuyComplete ); },
            null, "OK", "Cancel" );
    }

    public void WatchAdvertisement() {
        AppGlobal.instance.ShowAd();
    }

    public void OpenURL( string in_url ) {
        Application.OpenURL( in_url );
    }

    public void BuyDiscountedChapterAfterCompletedVideo() {
        // Forcing the next episode to 2 makes OnBuyComplete check episode 2's unlock status for
        // the discounted item.
        _discountAvailable = true;
        _nextEpisode = 2;
        AppGlobal.instance.iap.Buy( "chapterTwoDiscountedUnlocked", OnBuyComplete );
    }

    public void OnBuyComplete() {
        if ( IAPUtils.GetUnlockStatusForEpisodeNumber( _nextEpisode ) ) {
            AdvanceToNextEpisode();
        } else {
            AlertBox.Show( "No purchase made.", null, "OK" );
        }
    }

    private void AdvanceToNextEpisode() {
        SaveFile.BaseURL = Configuration.BaseURLForEpisode( _nextEpisode );
        SaveFile.Filename = Configuration.FilenameForEpisode( _nextEpisode );
        // Position "0" starts the new episode's file from its beginning.
        SaveFile.PositionInFile = "0";
        SceneManager.LoadScene( "Game" );
    }
}
