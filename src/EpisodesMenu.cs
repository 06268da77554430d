/*
 * Drives the episode selection screen. SelectEpisode fills the preview text and image, sets the
 * lock display from SaveFile.IsEpisodePlayable, and caches the selected number and its purchasable
 * item. Play rewrites the save location only when switching to a different episode, so the current
 * one resumes where it left off. Buying goes through OptionBox confirmations into
 * AppGlobal.instance.iap.Buy, and the completion callbacks refresh the buy and play buttons from
 * the IAPUtils unlock status. The IAPSaleState flag set by the main menu's ad button makes Start
 * preselect episode 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EpisodesMenu : SceneBase, IPurchaseMenu {

    [Header("References")]
    public SelectDefaultEpisodeMenuItem episodeMenu;
    public Text previewDescription;
    public RawImage previewBackground;
    public GameObject lockText;
    public GameObject lockImage;
    public Button playEpisode;
    public Button buyEpisode;

    public Button restorePurchasesButton;
    public GameObject saleButton;
    public GameObject buyBundleButton;

    public bool debugHacks;

    private int _selectedEpisode;
    private string _purchaseItemForSelectedEpisode;
    private bool _discountAvailable;

    private void Start() {
        androidBackButtonCallback = GoToMainMenu;
        // Items the store reported as unavailable have their button hidden. OnEnable repeats this
        // check, so the button is also hidden when the menu is re-enabled.
        if ( AppGlobal.instance.iap.unavailableItems.Contains( "bundleUnlocked" ) ) {
            buyBundleButton.SetActive( false );
        }

        if ( IAPSaleState.watchedAdvertisement ) {
            // The flag is cleared at once, so the preselection happens only once per ad watched.
            IAPSaleState.watchedAdvertisement = false;
            SelectEpisode( 2 );
        }

        // Once more than 300 seconds have passed since startup, the store item list is fetched
        // again.
        if ( Time.time > 300f ) {
            AppGlobal.instance.iap.ReloadItems();
        }


    }

    private void OnEnable() {
        if ( AppGlobal.instance.iap.unavailableItems.Contains( "bundleUnlocked" ) ) {
            buyBundleButton.SetActive( false );
        }
    }

    public void SelectEpisode( int in_episodeNumber ) {
        previewDescription.text = Configuration.PreviewStringForEpisode( in_episodeNumber );
        string previewTextureName = Configuration.PreviewTextureNameForEpisodeNumber( in_episodeNumber );
        previewBackground.texture = Resources.Load<Texture>( previewTextureName );

        // Playability (lock display and whether Play is interactable) is set here. Purchase state
        // (whether Play or Buy is shown) is set separately by UpdateUIForEpisodeUnlockState.
        if ( SaveFile.IsEpisodePlayable( in_episodeNumber ) ) {
            lockImage.SetActive( false );
            lockText.SetActive( false );
            playEpisode.interactable = true;
        } else {
            lockImage.SetActive( true );
            lockText.SetActive( true );
            playEpisode.interactable = false;
        }

        // This must be set before UpdateUIForEpisodeUnlockState, which picks the list button from
        // _selectedEpisode rather than from its argument.
        _selectedEpisode = in_episodeNumber;

        UpdateUIForEpisodeUnlockState( in_episodeNumber );

        //possible null reference here.
        _purchaseItemForSelectedEpisode = Configuration.PurchasableItemForEpisode( in_episodeNumber, false );

    }

    public void Play() {
        if ( SaveFile.IsEpisodePlayable( _selectedEpisode ) ) {

            // The selected episode is compared with the one encoded in the save's BaseURL. A match
            // keeps the saved file and position, so play resumes.
            if ( _selectedEpisode != Configuration.GetEpisodeNumberFromBaseURL( SaveFile.BaseURL ) ) {
                SaveFile.BaseURL = Configuration.BaseURLForEpisode( _selectedEpisode );
                SaveFile.Filename = Configuration.FilenameForEpisode( _selectedEpisode );
                SaveFile.PositionInFile = "0";
            }

            AppGlobal.instance.PlayAudio( "none" );
            SceneManager.LoadScene( "Game" );
        } else {
            AlertBox.Show( "Please finish the prior\nepisode before\nbeginning this one.", null, "OK" );
        }
    }

    public void BuyEpisode() {

        // Checked here so the user sees a message; IAPManager.Buy only logs when the store is not
        // yet initialised.
        if ( !AppGlobal.instance.iap.enabled ) {
            AlertBox.Show( "In-App Purchasing is not available at this time.", null, "OK" );
            return;
        }

        // _discountAvailable is set only in BuyDiscountedChapterAfterCompletedVideo and is cleared
        // once the discounted purchase starts.
        if ( _discountAvailable && _selectedEpisode == 2 ) {
            BuyEpisodeWithDiscount();
        } else {
            OptionBox.Show( "Purchase Longtory\nEpisode " + _selectedEpisode + "?",
                BuyEpisodeRoutine,
                null, "OK", "Cancel" );
        }
    }

    private void BuyEpisodeRoutine() {
        AppGlobal.instance.iap.Buy( _purchaseItemForSelectedEpisode, OnBuyComplete );
    }

    public void BuyEpisodeWithDiscount() {
        OptionBox.Show( "<b>S A V E  50 %</b>\nPurchase LongStory\nEpisode " + 2 + "? ",
            BuyEpisodeWithDiscountRoutine,
            null, "OK", "Cancel" );
    }

    private void BuyEpisodeWithDiscountRoutine() {
        string purchasableItem = Configuration.PurchasableItemForEpisode( 2, true ); ;
        AppGlobal.instance.iap.Buy( purchasableItem, OnBuyComplete );
        _discountAvailable = false;
    }

    public void BuyBundle() {
        OptionBox.Show( "<b>S A V E !</B>\nPurchase LongStory\nAll Episode Bundle ?",
            BuyBundleRoutine,
            null, "OK", "Cancel" );
    }

    private void BuyBundleRoutine() {
        AppGlobal.instance.iap.Buy( "bundleUnlocked", OnBuyBundleComplete );
    }

    public void WatchAdvertisement() {
        AppGlobal.instance.ShowAd();
    }

    public void RestorePurchases() {
        Debug.Log( "Restore purchase button pressed" );

        // Only shows a notice; no store call is made from here.
        AlertBox.Show( "Purchases were restored on install.", null, "OK" );
    }

    private void ReloadAfterRestore() {
        SceneManager.LoadScene( "Episodes" );
    }

    public void BuyDiscountedChapterAfterCompletedVideo() {
        // Hides the sale button, shows episode 2 with the discounted item's price, and marks its
        // list button through SetLocked. It then starts the discounted purchase with episode 2
        // selected, so OnBuyComplete checks the right episode.
        Debug.Log("BuyDiscountedChapterAfterCompletedVideo was called");
        _discountAvailable = true;
        Debug.Log("saleButton:" + saleButton);
        saleButton.SetActive(false); // Removed as user has just completed adverstisement

        // update the title for episode 2
        Configuration.UpdatePriceForEpisode( 2, AppGlobal.instance.iap.GetPriceForPurchaseItem( "chapterTwoDiscountedUnlocked" ) );

        // Make episode 2 available
        int index = 1; // zero-indexed
        // episodes is zero-indexed, so index 1 is episode 2. The availability display sits on the
        // button's parent object.
        GameObject episodeButtonSkinBackground = episodeMenu.episodes[index].transform.parent.gameObject;
        EpisodeAvailabilityDisplay episodeAvailabilityDisplay = episodeButtonSkinBackground.GetComponent<EpisodeAvailabilityDisplay>();
        episodeAvailabilityDisplay.SetLocked();

        _selectedEpisode = 2;
        AppGlobal.instance.iap.Buy( "chapterTwoDiscountedUnlocked", OnBuyComplete );
    }

    public void OnBuyComplete() {
        if ( IAPUtils.GetUnlockStatusForEpisodeNumber( _selectedEpisode ) ) {
            UpdateUIForEpisodeUnlockState( _selectedEpisode );
        } else {
            AlertBox.Show( "No purchase made.", null, "OK" );
        }
    }

    public void OnBuyBundleComplete() {
        // Calls the refresh for numbers 0 through 8. Each call tests the unlock status of that
        // number, while the list button it touches comes from _selectedEpisode.
        for ( int x = 0; x < 9; x++ ) {
            UpdateUIForEpisodeUnlockState( x );
        }
    }

    private void UpdateUIForEpisodeUnlockState( int in_episodeNumber ) {
        if ( IAPUtils.GetUnlockStatusForEpisodeNumber( in_episodeNumber ) ) {
            buyEpisode.gameObject.SetActive( false );
            playEpisode.gameObject.SetActive( true );

            // Episode numbers start at 1 and the button array at 0, so episode 3 uses episodes[2].
            // That button is also given focus.
            int selectedOffset = _selectedEpisode - 1;

            // Toggle availability setting for each UI episode button
            GameObject episodeButtonSkinBackground = episodeMenu.episodes[selectedOffset].transform.parent.gameObject;
            EpisodeAvailabilityDisplay episodeAvailabilityDisplay = episodeButtonSkinBackground.GetComponent<EpisodeAvailabilityDisplay>();
            episodeAvailabilityDisplay.SetUnlocked();
            episodeMenu.episodes[selectedOffset].GetComponent<Button>().Select();
        } else {
            buyEpisode.gameObject.SetActive( true );
            playEpisode.gameObject.SetActive( false );
        }
    }

}
