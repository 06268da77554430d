using UnityEngine;
using UnityEngine.SceneManagement;

// Script to determine save slot to select for player

/// <para>@class 	SaveSlotsMenu						  				</para>
/// <para>@brief 	A menu to choose from save slots.					</para>
/// 
/// @class This class acts as a menu controller for selecting a save slot outside the game.
///
/// @details The primary responsibilities of this class include:
/// - Setting up a new game when continuing from the save slot selection scene.
/// - Implements an action mapping for Android to automatically return to the previous menu.
///

public class SaveSlotsMenu : SceneBase { // Menu Script

	////////////////
	////////////////   START
	////////////////


	/// Regulates Android back button scene system.
	public void Start()
	{
		// The scene name decides where the Android back button leads: from slot selection it goes
		// to character creation, elsewhere back to the game or menu.
		if ( SceneManager.GetActiveScene().name == "SelectSaveSlot" )
		{
			androidBackButtonCallback = GoToCharacter;
		}
		else
		{
			androidBackButtonCallback = GoBack;
		}
	}



	////////////////
	////////////////   BUTTON METHODS
	////////////////


	/// @brief Method called from back buttons to go back to previous menu.
	public void GoBack()
	{
		// A slot with a save resumes that game; an empty slot has nothing to resume, so the player
		// lands on the main menu.
		if ( SaveFile.SaveExistsForSlot( AppSettings.SaveSlot ) )
		{ 
			base.GoToGame();
		}
		else
		{
			GoToMainMenu();
		}
	}

	/// Compensates for loading game from the save slot selection scene.
	public override void GoToGame()
	{
		// Entering the game from slot selection starts a fresh episode 1 with the new character;
		// any other entry resumes and replays the last audio.
		if ( SceneManager.GetActiveScene().name == "SelectSaveSlot" )
		{
			SetUpNewGame();
		}
		else
		{
			AppGlobal.instance.PlayLastGameAudio();
		}
		// Runs after the setup above, so the base scene load already sees the new save values.
		base.GoToGame();
	}

	/// Configure the appropriate values for the episode file you want to use.
	private static void SetUpNewGame()
	{
		// New games always begin at episode 1, whatever episode the slot held before.
		SaveFile.BaseURL          = Configuration.BaseURLForEpisode(1);
		SaveFile.Filename         = Configuration.FilenameForEpisode(1);
		SaveFile.GenderPresentation = NewCharacterDetails.gender;
		SaveFile.PlayerName       = NewCharacterDetails.name;
		SaveFile.Pronoun          = NewCharacterDetails.pronoun;

		// The character details are copied into the save before Reset clears them; swapping these
		// steps would save blank values.
		NewCharacterDetails.Reset();
		SaveFile.ResetEpisode();
	}
}
