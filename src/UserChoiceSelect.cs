/*
 * Handles taps on one choice toggle. The first tap marks it as the display's current choice and
 * plays a select sound, and a second tap on the same toggle confirms it. Confirming shrinks the
 * toggles and select button and jumps the game to this toggle's node at once. Half a second later
 * it posts the choice as a phone message in phone mode, clears every choice node, resets the
 * selection and advances the story. _interactable blocks this toggle until that delayed step ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Two clicks to select a user choice.
/// First click highlights in text, second click selects.
/// </summary>
public class UserChoiceSelect : MonoBehaviour, IPointerClickHandler
{
    private AudioClip _selectChoice;
    private AudioClip _confirmChoice;
    private GameController _game;
    /// <summary>
    /// False from confirmation until the delayed step finishes, so a confirmed toggle ignores taps.
    /// </summary>
    private bool _interactable;

    [Header ("References")]
    public UserChoiceDisplay userChoiceDisplay;

    [Header ("Configuration")]
    public int choiceIndex;

    [Header ("Behavior")]
    public float delayBetweenFadeOutAnimation;

    /// ///////////////////////////////////////////////////////////////////////////

    void Start ()
    {
        // NO_SELECTION would match currentChoice before any tap, which breaks the first-tap test.
        if (choiceIndex == UserChoiceDisplay.NO_SELECTION)
        {
            Debug.LogError ("UserChoiceSelection cannot be assigned the index of " + choiceIndex);
        }

        _interactable   = true;
        _selectChoice   = Resources.Load <AudioClip> ("audio/choice_selection");
        _confirmChoice  = Resources.Load <AudioClip> ("audio/confirm_choice");
        _game           = Object.FindObjectOfType <GameController> ();
    }

    public void OnPointerClick (PointerEventData in_eventData)
    {
        // An empty node marks an unused slot, so taps on it are ignored. Taps are also ignored
        // while the debug tool is active.
        if (_interactable && !string.IsNullOrEmpty (userChoiceDisplay.choiceNodes [choiceIndex]))
        {
            if (DebugSettings.debugToolActive == false)
            {
                bool selectedChoice = SelectChoiceOnFirstClick ();

                if (selectedChoice == false)
                {
                    ConfirmChoiceOnSecondClick ();
                }
            }
        }
    }

    private bool SelectChoiceOnFirstClick ()
    {
        bool selectedChoice = false;

        // Tapping a different toggle moves the mark to it. Only a tap on the toggle already marked
        // falls through to confirmation.
        if (userChoiceDisplay.currentChoice != choiceIndex)
        {
            AppGlobal.instance.sfx.PlayOneShot (_selectChoice);
            userChoiceDisplay.currentChoice = choiceIndex;

            selectedChoice = true;
        }

        return selectedChoice;
    }

    private void ConfirmChoiceOnSecondClick ()
    {
        _interactable = false;
        HideSelectButton ();
        ResetUIForNextTime ();

        AppGlobal.instance.sfx.PlayOneShot (_confirmChoice);

        // Read now, before the delayed callback, so the posted message is the text this toggle
        // showed when confirmed.
        var chosenMessage = userChoiceDisplay.choiceToggles [choiceIndex].GetComponentInChildren <Text> ().text;

        // By the time this runs, GoTo has already moved the game to the chosen node.
        LeanTween.delayedCall (0.5f, () => {
            HandlePhoneMode (chosenMessage);
            ResetTextForNextTime ();

            userChoiceDisplay.currentChoice = UserChoiceDisplay.NO_SELECTION;
            _game.AdvanceStory ();
            _interactable = true;
        });

        // Runs immediately, half a second before the delayed AdvanceStory.
        _game.GoTo (userChoiceDisplay.choiceNodes [choiceIndex]);
    }

    /// <summary>
    /// Display elements only.
    /// </summary>
    private void ResetUIForNextTime ()
    {
        // In skip-conversation mode, every toggle is hidden at once. Otherwise they shrink in a
        // staggered sequence spaced by delayBetweenFadeOutAnimation.
        if (DebugSettings.SkipConversations)
        {
            foreach (GameObject obj in userChoiceDisplay.choiceToggles)
            {
                obj.transform.localScale = Vector3.zero;
            }
        }
        else
        {
            float delay = 0;

            foreach (GameObject obj in userChoiceDisplay.choiceToggles)
            {
                LeanTween.scale (obj, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutCubic).setDelay (delay);
                delay += delayBetweenFadeOutAnimation;
            }
        }
    }

    /// <summary>
    /// Dialog system variables
    /// </summary>
    private void ResetTextForNextTime ()
    {
        for (int i = 0; i < userChoiceDisplay.choiceNodes.Length; i++)
        {
            // Empty nodes make every toggle count as unused until new nodes are set.
            userChoiceDisplay.choiceNodes [i] = string.Empty;
        }
    }

    private void HandlePhoneMode (string in_message)
    {
        if (SaveFile.DisplayMode == "phone")
        {
            // The choice is posted as a player message, so the speaker is switched to "player"
            // first.
            SaveFile.Speaker              = "player";
            _game.allowClickToAdvance     = true;

            PhoneDisplay phone = Object.FindObjectOfType <PhoneDisplay> ();
            phone.AddTextMessage (in_message, SaveFile.Speaker);
        }
    }

    private void HideSelectButton ()
    {
        if (null != userChoiceDisplay.selectButton)
        {
            userChoiceDisplay.selectButton.transform.localScale = Vector3.zero;
        }
    }
}
