/*
 * Static helpers that drive the game screen's shared UI through a GameController: the speaker
 * portrait and label, the phone overlay, dialogue routing, background characters and short-lived
 * status text. Most of them also write to SaveFile so the scene can be rebuilt later. SetSpeaker
 * stores the speaker, mood and nickname, and ShowPhone and HidePhone switch DisplayMode between
 * phone and normal. The background-character calls keep SaveFile.BackgroundCharacters as name|x|y
 * strings. On load, two replay methods rebuild characters and phone messages from these saved
 * lists. Animations run through LeanTween, so objects are hidden or destroyed by delayed calls
 * instead of at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SharedUI : MonoBehaviour
{
    /// <summary>
    /// When true, speaker changes are logged, and the log is still gated by
    /// DebugSettings.VerboseDebugging.
    /// </summary>
    public static bool debug = false;
    private const float UI_FADE_TIME = 5.0f;
    /// <summary>
    /// The phone slides between this local Y and PHONE_ON_SCREEN_Y over 0.25 seconds. ShowPhone
    /// without animation puts it at local Y 0 instead.
    /// </summary>
    private const float PHONE_OFF_SCREEN_Y = -800.0f;
    private const float PHONE_ON_SCREEN_Y = -20.0f;
    /// <summary>
    /// This amount is subtracted from stored x values to get the anchored x; see
    /// NormalizeFlashCharacterPositionForUnity.
    /// </summary>
    private const float FLASH_UNITY_VIEWPORT_DIFFERENCE = 512.0f;

    // Prevent double-loading our background characters.
    private static readonly List<string> LOADED_BACKGROUND_CHARACTERS = new List<string>();
    /// <summary>
    /// Duplicate guard for phone message contents during one replay pass. Like the list above it,
    /// it is cleared at the end of each pass.
    /// </summary>
    private static readonly List<string> LOADED_PHONE_MESSAGES = new List<string>();

    /// <summary>
    /// Anchored positions of the name label. SetSpeakerHandleLabelAndBackground picks between the
    /// others and player positions.
    /// </summary>
    private static readonly Vector2 LABEL_POSITION_OTHERS             = new Vector2(370.0f, 180.0f);
    private static readonly Vector2 LABEL_POSITION_PLAYER             = new Vector2(358.0f, 272.0f);
    public  static readonly Vector2 LABEL_POSITION_PLAYER_EXTRA_SPACE = new Vector2(358.0f, 329.0f);

    /// <summary>
    /// Deactivates the same four speaker objects that SetSpeakerHandlePhoneMode can turn back on.
    /// </summary>
    public static void HideSpeaker(GameController in_game)
    {
        if (debug)
        {
            DebugUtils.LogGreen("Hiding speaker", DebugSettings.VerboseDebugging);
        }

        in_game.speakerName.gameObject.SetActive(false);
        in_game.speakerBackground.gameObject.SetActive(false);
        in_game.speakerNameBackground.gameObject.SetActive(false);
        in_game.speaker.gameObject.SetActive(false);
    }

    /// <summary>
    /// The order of steps matters. The portrait is loaded with the lowercased key, and the label
    /// step then replaces player with the player's saved name. That result decides phone mode and
    /// the shown name. A nickname, when given, is shown instead. CapitalizeName title-cases the
    /// name, so a key of guard shows as Guard.
    /// </summary>
    public static void SetSpeaker(string in_speaker, string in_mood, string in_nickname, GameController in_game)
    {
        // Null or empty becomes empty so ToLower never sees null. An empty speaker hides the
        // speaker UI.
        in_speaker = String.IsNullOrEmpty(in_speaker) ? String.Empty : in_speaker.ToLower();

        if (debug)
        {
            DebugUtils.LogGreen("[SharedUI.SetSpeaker] in_speaker: " + in_speaker + " in_mood: " + in_mood + " in_nickname: " + in_nickname, DebugSettings.VerboseDebugging);
        }

        SaveFile.Speaker         = in_speaker;
        SaveFile.SpeakerMood     = !String.IsNullOrEmpty(in_mood) ? in_mood : String.Empty;
        SaveFile.SpeakerNickname = !String.IsNullOrEmpty(in_nickname) ? in_nickname : String.Empty;

        SetSpeakerHandlePortrait(in_speaker, in_mood, in_game);
        in_speaker = SetSpeakerHandleLabelAndBackground(in_speaker, in_game);
        SetSpeakerHandlePhoneMode(in_speaker, in_game);
        in_game.speakerName.text = SharedUtils.CapitalizeName(String.IsNullOrEmpty(in_nickname) ? in_speaker : in_nickname);
    }

    private static void SetSpeakerHandlePortrait(string in_speaker, string in_mood, GameController in_game)
    {
        // The player's portrait folder is their gender presentation, and everyone else uses their
        // lowercased key. For example, speaker guard with mood happy loads characters/guard/happy.
        var _portraitPath = "characters/" + (in_speaker == "player" ? SaveFile.GenderPresentation : in_speaker) + "/" + in_mood;
        var _portraitTexture = Resources.Load<Texture>(_portraitPath);

        in_game.speaker.texture = _portraitTexture; 

        // Resizes the RawImage to the pixel size of the loaded texture.
        in_game.speaker.SetNativeSize();
    }

    private static void SetSpeakerHandlePhoneMode(string in_speaker, GameController in_game)
    {
        // The speaker is hidden when there is no speaker. In phone mode it is also hidden unless
        // the thought display is both the active display and active and enabled, so in phone mode
        // only thoughts show a speaker.
        if (String.IsNullOrEmpty(in_speaker) || (SaveFile.DisplayMode == "phone" && (in_game.ActiveDisplay != in_game.thoughtDisplay || !in_game.thoughtDisplay.isActiveAndEnabled)))
        {
            in_game.speakerName.gameObject.SetActive(false); 
            in_game.speakerBackground.gameObject.SetActive(false);
            in_game.speakerNameBackground.gameObject.SetActive(false);
            in_game.speaker.gameObject.SetActive(false);

            if (debug)
            {
                DebugUtils.LogGreen("Hiding speaker", DebugSettings.VerboseDebugging);
            }
        }
        else
        {
            in_game.speakerName.gameObject.SetActive(true); 
            in_game.speakerBackground.gameObject.SetActive(true);
            in_game.speakerNameBackground.gameObject.SetActive(true);
            in_game.speaker.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The label colour is looked up with the key before player is swapped for the saved name. The
    /// returned value is the name to display.
    /// </summary>
    private static string SetSpeakerHandleLabelAndBackground(string in_speaker, GameController in_game)
    {
        in_game.speakerNameBackground.GetComponent<RawImage>().color = Configuration.LabelColorForSpeaker(in_speaker);
        
        if (in_speaker == "player")
        {
            in_speaker = SaveFile.PlayerName;
            in_game.speakerNameBackground.rectTransform.anchoredPosition = LABEL_POSITION_PLAYER;
            in_game.speakerBackground.GetComponent<RawImage>().texture = Resources.Load<Texture>("interface/game_player_profile_background");
        }
        else
        {
            in_game.speakerNameBackground.rectTransform.anchoredPosition = LABEL_POSITION_OTHERS;
            in_game.speakerBackground.GetComponent<RawImage>().texture = Resources.Load<Texture>("interface/game_other_profile_background");
        }

        return in_speaker;
    }

    /// <summary>
    /// Phone mode is set before the dialogue is cleared, so later SetDialogueOnActiveDisplay calls
    /// route to the phone style.
    /// </summary>
    public static void ShowPhone(GameController in_game, bool in_showAnimation = true)
    {
        SaveFile.DisplayMode = "phone";

        HideSpeaker(in_game);
        in_game.HideDialogue();
        in_game.SetDialogueSegments(null, "phone", false);

        var _phone = in_game.phoneDisplay.gameObject;

        if (in_showAnimation)
        {
            // The phone is first dropped to the off-screen Y, so the tween always slides up from
            // below.
            _phone.transform.localPosition = new Vector3(_phone.transform.localPosition.x, PHONE_OFF_SCREEN_Y, _phone.transform.localPosition.z);
            LeanTween.moveLocalY(_phone, PHONE_ON_SCREEN_Y, 0.25f).setEase(LeanTweenType.easeInOutCubic);
        }
        else
        {
            // Without animation the phone jumps straight to scale one at local Y 0.
            _phone.transform.localScale    = Vector3.one;
            _phone.transform.localPosition = new Vector3(_phone.transform.localPosition.x, 0.0f, _phone.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Switches to normal mode and clears messages before the autosave, so the save records normal
    /// mode. The phone is deactivated once the 0.25 second slide ends. The null check skips this if
    /// the phone was destroyed in the meantime.
    /// </summary>
    public static void HidePhone(PhoneDisplay in_phone)
    {
        SaveFile.DisplayMode = "normal";
        in_phone.ClearAllMessages();

        SaveFile.Autosave();

        LeanTween.moveLocalY(in_phone.gameObject, PHONE_OFF_SCREEN_Y, 0.25f).setEase(LeanTweenType.easeInOutCubic);

        LeanTween.delayedCall(0.25f, () =>
        {
            if (in_phone != null)
            {
                in_phone.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Replays saved messages in saved order as text or photo entries, and skips any other type. A
    /// message whose contents already appeared in this pass is skipped, so two saved messages with
    /// identical text show only once.
    /// </summary>
    public static void InstantiateSavedPhoneMessages(PhoneDisplay in_phone)
    {
        List<PhoneMessageSave> _messages = SaveFile.GetPhoneMessages();
        foreach (PhoneMessageSave _message in _messages)
        {
            if (LOADED_PHONE_MESSAGES.Contains(_message.messageContents))
            {
                continue;
            }

            LOADED_PHONE_MESSAGES.Add(_message.messageContents);

            switch (_message.messageType)
            {
                case "text" : in_phone.AddTextMessage(_message.messageContents, _message.speaker); break;
                case "photo": in_phone.AddImageMessage(_message.messageContents, _message.speaker); break;
            }
        }

        LOADED_PHONE_MESSAGES.Clear();
    }

    /// <summary>
    /// In normal mode the dialogue style depends on whether the current speaker is player. Phone
    /// mode always uses the phone style. Any other mode only logs an error.
    /// </summary>
    public static void SetDialogueOnActiveDisplay(List<string> in_dialogue, GameController in_game)
    {
        switch (SaveFile.DisplayMode)
        {
            case "normal": in_game.SetDialogueSegments(in_dialogue, SaveFile.Speaker == "player" ? "player" : "other", false); break;
            case "phone" : in_game.SetDialogueSegments(in_dialogue, "phone", false); break;

            default: Debug.LogError("Mode not supported: " + SaveFile.DisplayMode); break;
        }
    }

    /// <summary>
    /// Adds the named character, or slides it to the new x if an object named name_bgCharacter
    /// already exists. The y always comes from Configuration, not from the caller. With
    /// in_saveNewCharacter false, SaveFile is left untouched.
    /// </summary>
    public static void AddCharacterToBackground(string in_name, int in_newX, string in_transition, bool in_saveNewCharacter = true)
    {
        var _newY = Configuration.GetYPositionOfBackgroundCharacter(in_name);

        // Found by name on every call, and a new character is parented under this holder.
        var _characterHolder = GameObject.Find("Background Character Holder");
        var _targetSprite = GameObject.Find(in_name + "_bgCharacter");
        if (_targetSprite == null)
        {
            #region Add a new character
            var _rawImageOfCharacter = InstantiateCharacterImage(in_name, _characterHolder);
            _rawImageOfCharacter.rectTransform.anchoredPosition = NormalizeFlashCharacterPositionForUnity(in_newX, _newY, _rawImageOfCharacter.rectTransform);

            if (in_saveNewCharacter)
            {
                // Stored as name|x|y, for example guard|600|250. The x is saved before
                // normalization, so it matches the value passed in.
                SaveFile.BackgroundCharacters.Add(in_name + "|" + in_newX + "|" + _newY);
            }

            if (in_transition == "fade in")
            {
                // An empty transition shows the character at once. Fade in starts fully
                // transparent and tweens to opaque over the configured transition time.
                _rawImageOfCharacter.color = _rawImageOfCharacter.color.MakeTransparent();
                LeanTween.alpha(_rawImageOfCharacter.rectTransform, 1.0f, Configuration.SECONDS_TO_TRANSITION_BACKGROUND_CHARACTERS);
            }
            else if (!String.IsNullOrEmpty(in_transition))
            {
                Debug.LogError("MISSING TRANSITION EFFECT: " + in_transition);
            }
            #endregion
        }
        else
        {
            #region Move the existing character
            // Stops any running fade or move on this object. The colour is then forced opaque, so
            // a character caught mid-fade ends up fully visible.
            LeanTween.cancel(_targetSprite);

            var _targetSpriteRawImage = _targetSprite.GetComponent<RawImage>();
            _targetSpriteRawImage.color = _targetSpriteRawImage.color.MakeSolid();

            var _targetTransform = _targetSprite.GetComponent<RectTransform>();
            var _targetPosition = NormalizeFlashCharacterPositionForUnity(in_newX, _newY, _targetTransform);

            LeanTween.move(_targetTransform, _targetPosition, Configuration.SECONDS_TO_TRANSITION_BACKGROUND_CHARACTERS).setEase(LeanTweenType.easeOutQuad);

            // The saved entry takes the new x, so a reload puts the character where it moved to.
            int _savedIndex = SaveFile.BackgroundCharacters.FindIndex(_entry => _entry.StartsWith(in_name + "|"));
            // Only the first entry with this name is updated, and if none exists nothing is added.
            if (in_saveNewCharacter && _savedIndex >= 0)
            {
                SaveFile.BackgroundCharacters[_savedIndex] = in_name + "|" + in_newX + "|" + _newY;
            }
            #endregion
        }
    }

    /// <summary>
    /// Removes every saved entry for the name, then handles the scene object. Fade out tweens alpha
    /// to 0 and destroys after 0.6 seconds, an empty transition destroys at once, and any other
    /// value only logs an error and keeps the object.
    /// </summary>
    public static void RemoveCharatcerFromBackground(string in_name, string in_transition)
    {
        for (int _i = 0; _i < SaveFile.BackgroundCharacters.Count; _i++)
        {
            // Only entries of this name ("name|x|y") match. The index is stepped back after
            // RemoveAt so the next entry is not skipped.
            if (SaveFile.BackgroundCharacters[_i].StartsWith(in_name + "|"))
            {
                SaveFile.BackgroundCharacters.RemoveAt(_i--);
            }
        }

        var _characterObject = GameObject.Find(in_name + "_bgCharacter");

        if (null != _characterObject)
        {
            if (in_transition == "fade out")
            {
                var _characterImage = _characterObject.GetComponent<RawImage>();
                // The colour is reset to opaque white, so the fade always starts from full
                // visibility.
                _characterImage.color = Color.white;
                LeanTween.alpha(_characterImage.rectTransform, 0.0f, Configuration.SECONDS_TO_TRANSITION_BACKGROUND_CHARACTERS);
                LeanTween.delayedCall(0.6f, () =>
                {
                    Destroy(_characterObject);
                });
            }
            else if (String.IsNullOrEmpty(in_transition))
            {
                Destroy(_characterObject);
            }
            else
            {
                Debug.LogError("MISSING TRANSITION EFFECT: " + in_transition);
            }
        }
    }

    /// <summary>
    /// Fades and destroys every child of the holder that has a RawImage. The saved list is emptied
    /// at once, without waiting for the fades.
    /// </summary>
    public static void RemoveAllCharatcersFromBackground(GameController in_game)
    {
        foreach (Transform _child in in_game.backgroundCharacterHolder.transform)
        {
            if (null == _child)
            {
                continue;
            }

            var _characterImage = _child.gameObject.GetComponent<RawImage>();

            if (null == _characterImage)
            {
                continue;
            }
            
            LeanTween.alpha(_characterImage.rectTransform, 0.0f, Configuration.SECONDS_TO_TRANSITION_BACKGROUND_CHARACTERS);
            // The delayed destroy is registered on the child's own object, so LeanTween.cancel on
            // that object also cancels it.
            LeanTween.delayedCall(_characterImage.gameObject, 0.6f, () =>
            {
                Destroy(_characterImage.gameObject);                
            });
        }

        SaveFile.BackgroundCharacters.Clear();
    }

    /// <summary>
    /// Names the copy name_bgCharacter so GameObject.Find can locate it later, and gives it the
    /// characters/name/standing texture at native size.
    /// </summary>
    private static RawImage InstantiateCharacterImage(string in_name, GameObject in_holder)
    {
        var _prefab = Resources.Load<GameObject>("RawImagePrefab");
        var _instance = Instantiate(_prefab, in_holder.transform);
        _instance.name = in_name + "_bgCharacter";
        var _rawImage = _instance.GetComponent<RawImage>();
        _rawImage.texture = Resources.Load<Texture2D>("characters/" + in_name + "/standing");
        _rawImage.SetNativeSize();
        return _rawImage;
    }

    /// <summary>
    /// Shifts x left by 512 and lowers y by half the image height. For example, x 600 and y 250 for
    /// a 400-pixel-tall image give (88, 50).
    /// </summary>
    public static Vector2 NormalizeFlashCharacterPositionForUnity(float in_x, float in_y, RectTransform in_transform)
    {
        return new Vector2(in_x - FLASH_UNITY_VIEWPORT_DIFFERENCE, in_y - in_transform.rect.height * 0.5f);
    }

    /// <summary>
    /// Rebuilds characters from saved name|x|y entries. An entry is skipped if it has fewer than
    /// three parts or its name was already placed in this pass. An x that fails to parse becomes 0.
    /// The saved y is not read, because AddCharacterToBackground takes y from Configuration. Saving
    /// is off, so the list being iterated is never modified.
    /// </summary>
    public static void InstantiateSavedBackgroundCharacters()
    {
        foreach (var _character in SaveFile.BackgroundCharacters)
        {
            var _values = _character.Split(new [] { "|" }, StringSplitOptions.None);

            if (_values.Length < 3 || LOADED_BACKGROUND_CHARACTERS.Contains(_values[0]))
            {
                continue;
            }

            int.TryParse(_values[1], out int _savedX);

            SharedUI.AddCharacterToBackground(_values[0], _savedX, String.Empty, false);
            LOADED_BACKGROUND_CHARACTERS.Add(_values[0]);
        }

        LOADED_BACKGROUND_CHARACTERS.Clear();
    }

    /// <summary>
    /// Shows the message at full alpha, fades it over 5 seconds, then clears the text. Both the
    /// tween and the clearing call are tied to the display object, which is what the opening cancel
    /// relies on.
    /// </summary>
    public static void DisplayDebugStatus(string in_message, Text in_display)
    {
        // An earlier message's fade and clear would otherwise cut this one short.
        LeanTween.cancel(in_display.gameObject);
        in_display.text = in_message;

        in_display.color = new Color(in_display.color.r, in_display.color.g, in_display.color.b, 1.0f);

        LeanTween.alphaText(in_display.rectTransform, 0.0f, UI_FADE_TIME);

        LeanTween.delayedCall(in_display.gameObject, UI_FADE_TIME, () =>
        {
            in_display.text = String.Empty;
        });
    }

    /// <summary>
    /// Accepting the alert loads the MainMenu scene, and the button label reads Main Menu.
    /// </summary>
    public static void DisplayFatalError(string in_errorMessage)
    {
        AlertBox.Show(in_errorMessage, () =>
        {
            SceneManager.LoadScene("MainMenu");
        }, "Main Menu");
    }

    /// <summary>
    /// Background characters are removed from the save before HidePhone autosaves, so the autosave
    /// holds none.
    /// </summary>
    public static void CleanGameUI(GameController in_game)
    {
        SharedUI.RemoveAllCharatcersFromBackground(in_game);
        in_game.ClearOldDialogueDisplay();
        in_game.phoneDisplay.ClearAllMessages();
        SharedUI.HidePhone(in_game.phoneDisplay);
    }

    /// <summary>
    /// True only when an EventSystem exists and has a selected object. Unity's object-to-bool
    /// conversion also treats destroyed objects as false.
    /// </summary>
    public static bool IsInteractingWithUI()
    {
        return EventSystem.current && EventSystem.current.currentSelectedGameObject;
    }
}
