/*
 * Runs the title screen. It starts the theme audio and enables Continue only when the current save
 * slot has a save. A first-time user with no save is sent to character creation once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : SceneBase {

    [Header("References")]
    public Button continueButton;
    public Button quit;

    private void Start() {
        androidBackButtonCallback = QuitApp;

        AppGlobal.instance.PlayAudio( "theme" );

        if ( SaveFile.SaveExistsForSlot( AppSettings.SaveSlot ) ) {
            continueButton.interactable = true;
        } else {
            continueButton.interactable = false;
            HandleNoExistingSave();
        }



    }

    private static void HandleNoExistingSave() {
        if ( !AppSettings.firstTimeUserHandlingCompleted ) {
            // The flag is set right after the scene load is requested, so later visits without a
            // save stay on this menu.
            SceneManager.LoadScene( "Character" );
            AppSettings.firstTimeUserHandlingCompleted = true;
        }
    }

    public void QuitApp() {
        Application.Quit();
    }

    public void WatchVideo() {
        Debug.Log("MainMenu.WatchVideo");
        AppGlobal.instance.ShowAd();
        // This flag makes the episodes menu preselect episode 2 on its next Start.
        IAPSaleState.watchedAdvertisement = true;
    }

    public override void GoToGame() {
        AppGlobal.instance.PlayLastGameAudio();
        base.GoToGame();
    }

    public void SetLanguageToEnglish() {
        SaveFile.Language = "en";
    }

    public void SetLanguageToChinese() {
    }

    public void GoToTestScripts() {
        // Points the save at a fixed file from its start and loads the Game scene directly.
        SaveFile.BaseURL = "graphics";
        SaveFile.Filename = "dx_main";
        SaveFile.PositionInFile = "0";
        AppGlobal.instance.PlayAudio("none");
        SceneManager.LoadScene("Game");
    }
}
