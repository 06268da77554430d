/*
 * Options screen: back returns to the game, mute flips AppSettings.Mute, and restart asks for
 * confirmation only when the current slot has a save.
 */
using UnityEngine;

public class OptionsMenu : SceneBase {

    private void Start() {
        androidBackButtonCallback = GoToGame;
    }

    public void ToggleMute() {
        AppSettings.Mute = !AppSettings.Mute;
    }

    public void RaiseWarning() {

        if ( SaveFile.SaveExistsForSlot( AppSettings.SaveSlot ) ) {
            OptionBox.Show( "Are you sure you want\nto restart this episode?", ResetEpisode, null, "OK", "Cancel" );
        } else {
            AlertBox.Show( "Current save slot is empty.", null, "Cancel" );
        }

    }

    public void ResetEpisode() {
        // Resets the episode in SaveFile, then leaves for the main menu.
        SaveFile.ResetEpisode();
        GoToMainMenu();
    }

}
