using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The third screen in the continue game menu, the save slots selection screen.
/// Theoretically you could also run away from the intro screen and jump in here.
///
/// Clicking any of Save1, Save2, or Save3 is going to call a method here.
/// </summary>
public class SaveSlotsUI : MonoBehaviour
{
    [Header ("References")]
    [Tooltip("Scene base menu.")]
    public SaveSlotsMenu slotsMenu;

    [Tooltip("Script that shows the currently selected slot.")]
    public CurrentSlotUI currentSlotUI;

    [Tooltip("Elements per-slot that need to be updated on save.")]
    public SaveSlotsMetadataUpdate[] slotsMetadata;

    [Tooltip("This button is only activated after a selection has been made.")]
    public Button nextButton;

    /// <summary>
    /// -1 means no slot picked yet on this screen.
    /// </summary>
    private int _priorSelection = -1;

    /// ///////////////////////////////////////////////////////////////////////////

    void Start ()
    {
        if (null != nextButton) nextButton.interactable = false;
    }

    /// ///////////////////////////////////////////////////////////////////////////

    // New Game requesting a slot.
    public void SelectUserSave (int in_slot)
    {
        if (SaveFile.SaveExistsForSlot (in_slot))
        {
            OptionBox.Show ("Select this slot for your new game?  Saved play will be lost.", () => SelectRoutine (in_slot), null, "OK", "Cancel");
        }
		else
        {
            SelectRoutine (in_slot);
        }
    }

    private void SelectRoutine (int in_slot)
    {
        if (_priorSelection > -1)
        {
            // Picking a new slot resets the previous pick's entry to look empty.
            slotsMetadata [_priorSelection].ReportEmpty ();
        }

        _priorSelection = in_slot;
        AppSettings.SaveSlot = in_slot;
        // Picking a slot for a new game erases it right away, before any save; the confirm prompt
        // above is the only guard.
        SaveFile.EraseSaveSlot (in_slot);

        // Indexes slotsMetadata by slot number, so that array must be in slot order.
        slotsMetadata [in_slot].UpdateMetadata (true);
        currentSlotUI.enabled = true;

        if (null != nextButton) nextButton.interactable = true;
    }

    // Can only save a game during an episode.
	public void SaveUserSave (int in_slot)
    {
        // Saving over the active slot skips the prompt; only other used slots ask first.
        if (SaveFile.SaveExistsForSlot (in_slot) && in_slot != AppSettings.SaveSlot)
        {
            OptionBox.Show ("Overwrite this slot with\nyour current game?", () => UserSaveRoutine (in_slot), null, "OK", "Cancel");
        }
		else
        {
            UserSaveRoutine (in_slot);
        }
	}

    void UserSaveRoutine (int in_slot)
	{
        AppSettings.SaveSlot = in_slot;
        SaveFile.SaveToSlot ();

        // Refreshes every slot, because slots that follow the active slot change too.
        foreach (var meta in slotsMetadata)
        {
            meta.UpdateMetadata ();
        }

        AlertBox.Show ("Saved!", null, "OK");
    }

    // This and above are single click button events.
    public void LoadUserSave (int in_slot)
    {
        if (SaveFile.SaveExistsForSlot (in_slot))
        {
            OptionBox.Show ("Load the game in this slot over your current game?  Unsaved play will be lost.", () => UserLoadRoutine (in_slot), null, "OK", "Cancel");
        }
    }

    private void UserLoadRoutine (int in_slot)
    {
        AppSettings.SaveSlot = in_slot;

        // Loads the user save if one exists, otherwise the autosave for that slot.
        if (SaveFile.PreviewFromFile (in_slot, true) != null)
        {
            SaveFile.LoadUserSave ();
        }
        else
        {
            SaveFile.LoadAutoSave ();
        }

        slotsMenu.GoToGame ();
    }

    /// <summary>
    /// Small button next to autosave in-game.  Does not require selecting file slot.
    /// Much faster, doesn't even ask for confirmation.
    /// </summary>
    public void LoadAutoSave ()
    {
        // Only checks that the active slot has any save before offering the autosave.
        if (SaveFile.SaveExistsForSlot (AppSettings.SaveSlot))
        {
            OptionBox.Show ("Load the last autosave\nover your current game? Unsaved play will be lost.", AutoLoadRoutine, null, "OK", "Cancel");
        }
    }

    private void AutoLoadRoutine ()
    {
        SaveFile.LoadAutoSave ();
        slotsMenu.GoToGame ();
    }

    public void EraseUserSave (int in_slot)
    {
        if (SaveFile.SaveExistsForSlot (in_slot))
        {
            OptionBox.Show ("Are you sure you want to delete the game in this slot?", () => EraseRoutine (in_slot), null, "OK", "Cancel");
        }
    }

    private void EraseRoutine (int in_slot)
    {
        SaveFile.EraseSaveSlot (in_slot);

        // Erasing the active slot leaves no save to play into, so another slot must be found.
        if (in_slot == AppSettings.SaveSlot)
        {
            FindUseableSlotOrGoToCharacterMenu ();
        }

        // After the slot change, so entries that follow the active slot show the new one.
        foreach (var meta in slotsMetadata)
        {
            meta.UpdateMetadata ();
        }
    }

    private static void FindUseableSlotOrGoToCharacterMenu ()
	{
		// Stays true until a slot with a save is found; the loop stops at the first one.
		bool lastSlotErased = true;

		// if there are other erased slots, use one.
		for (int i = 0; lastSlotErased && i < Configuration.NUMBER_OF_SLOTS; i++)
        {
			if (SaveFile.SaveExistsForSlot (i))
            {
				AppSettings.SaveSlot = i;
				lastSlotErased = false;
			}
		}

		// if we could not find any other useable slot, start a new game.
		if (lastSlotErased)
        {
            // With no saves left, the player is sent to the Character scene to start over.
            AlertBox.Show ("Last save slot erased,\nPlease start a new game!", () => SceneManager.LoadScene ("Character"), "OK");
        }
	}
}
