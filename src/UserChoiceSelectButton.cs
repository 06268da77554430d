/*
 * Confirms the player's chosen dialogue option when this button is clicked. A click is ignored
 * during a confirm in progress, while the phone has pending text, with no selection or an empty
 * target node, or while the debug tool is active. Otherwise it plays a confirm sound, shrinks the
 * button and option boxes, and jumps the story to the chosen node at once. Half a second later it
 * posts the choice text to the phone in phone mode, clears every node and the selection,
 * re-enables clicks and advances the story.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UserChoiceSelectButton : MonoBehaviour, IPointerClickHandler
{
    private AudioClip _confirmChoice;
    private GameController _game;
    /// <summary>
    /// False from a confirmed click until the delayed step finishes, which blocks a second confirm
    /// in between.
    /// </summary>
    private bool _interactable;

    [Header("References")]

    public UserChoiceDisplay userChoiceDisplay;

    [Header("Behavior")]

    public float delayBetweenFadeOutAnimation = 0.0f;

    private void Start()
    {
        _confirmChoice = Resources.Load<AudioClip>("audio/confirm_choice");

        _game = FindObjectOfType<GameController>();
        _interactable = true;
    }

    public void OnPointerClick(PointerEventData in_eventData)
    {
        if (!_interactable || _game.PhoneHasPendingText || userChoiceDisplay.currentChoice == UserChoiceDisplay.NO_SELECTION ||
            String.IsNullOrEmpty(userChoiceDisplay.choiceNodes[userChoiceDisplay.currentChoice]) || DebugSettings.debugToolActive)
        {
            return;
        }

        _interactable = false;

        DeselectCurrentChoiceUI();
        ResetUIForNextTime();
        AppGlobal.instance.sfx.PlayOneShot(_confirmChoice);

        // The option's text is captured now, because the delayed step resets currentChoice before
        // the next use.
        string _message = userChoiceDisplay.choiceToggles[userChoiceDisplay.currentChoice].GetComponentInChildren<Text>().text;

        // Wait half a second before moving on...
        LeanTween.delayedCall(0.5f, () =>
        {
            HandlePhoneMode(_message);
            ResetTextForNextTime();

            userChoiceDisplay.currentChoice = UserChoiceDisplay.NO_SELECTION;
            _interactable = true;

            _game.AdvanceStory();
        });

        // GoTo runs at once, using currentChoice before the delayed step resets it and clears the
        // nodes.
        _game.GoTo(userChoiceDisplay.choiceNodes[userChoiceDisplay.currentChoice]);
    }

    private void DeselectCurrentChoiceUI()
    {
        userChoiceDisplay.choiceToggles[userChoiceDisplay.currentChoice].GetComponent<Toggle>().isOn = false;
    }

    private void ResetUIForNextTime()
    {
        gameObject.transform.localScale = Vector3.zero;

        if (DebugSettings.SkipConversations)
        {
            foreach (GameObject _box in userChoiceDisplay.choiceToggles)
            {
                _box.transform.localScale = Vector3.zero;
            }
        }
        else
        {
            // Each box starts shrinking delayBetweenFadeOutAnimation seconds after the previous
            // one. For example, 0.1 gives delays of 0, 0.1 and 0.2 for three boxes.
            float _delayTime = 0.0f;
            foreach (GameObject _box in userChoiceDisplay.choiceToggles)
            {
                LeanTween.scale(_box, Vector3.zero, 0.25f).setEase(LeanTweenType.easeInOutCubic).setDelay(_delayTime);
                _delayTime += delayBetweenFadeOutAnimation;
            }
        }
    }

    private void ResetTextForNextTime()
    {
        for (int _i = 0; _i < userChoiceDisplay.choiceNodes.Length; _i++)
        {
            userChoiceDisplay.choiceNodes[_i] = String.Empty;
        }
    }

    /// <summary>
    /// In phone mode the speaker is set to player first, then the choice text is added as the
    /// player's message.
    /// </summary>
    private void HandlePhoneMode(string in_message)
    {
        if (SaveFile.DisplayMode == "phone")
        {
            SaveFile.Speaker = "player";
            _game.allowClickToAdvance = true;
            FindObjectOfType<PhoneDisplay>().AddTextMessage(in_message, SaveFile.Speaker);
        }
    }
}
