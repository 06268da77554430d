/*
 * Shows story dialogue as a chat screen with chat bubbles that the player sends or receives, built
 * on DialogueDisplay. Player lines are typed into the input area and wait for the Send button,
 * while other speakers' lines are posted after a delay and the story then advances by itself.
 * AddTextMessage and AddImageMessage each slide the holder up, then after the tween snap it back
 * and create a bubble under it. Each bubble is also recorded in _displayedMessages and in
 * SaveFile, and a repeat of any shown content is skipped. RemoveMessage deletes a bubble from the
 * list, from SaveFile and from the scene. _game.PhoneHasPendingText is raised while player text or
 * a status waits and is cleared after a send.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Continue old story printer panel, but with a iMessage screen and Send button.
/// </summary>
public class PhoneDisplay : DialogueDisplay
{
    public static bool debug = false;

    private GameController _game;
    private RectTransform _holderTransform;
    private Vector2 _holderOrigin;
    private AudioClip _receivedMessage;

    /// <summary>
    /// Time of the last accepted Send tap, used to ignore taps that come too soon after it.
    /// </summary>
    private float _lastClick;

    [Header("Phone Display References")]
    public Button sendButton;
    public UserChoiceDisplay choiceDisplay;
    public Text status;
    public GameObject messageHolder;
    public TextTyper currentTextTyper;

    [Header("Phone State")]
    public bool firstMessageReceivedThisSession = false;

    [Header("Phone Behaviour")]
    public float messageDisplaySpeed;

    public int textMessageHeight;
    public int imageMessageHeight;

    /// <summary>
    /// On-screen bubbles in the order they were added, oldest first. It is used to catch repeated
    /// contents and to pick the bubble to clear out.
    /// </summary>
    private readonly System.Collections.Generic.List<PhoneMessage> _displayedMessages = new System.Collections.Generic.List<PhoneMessage>();

    /// ///////////////////////////////////////////////////////////////////////////

    void Awake ()
    {
        _game = Object.FindObjectOfType <GameController> ();
        _holderTransform = messageHolder.gameObject.GetComponent <RectTransform> ();
        // Saved once so every slide can snap back to the same resting position.
        _holderOrigin = _holderTransform.anchoredPosition;
        _receivedMessage = Resources.Load <AudioClip> ("audio/getting_text");
	}
    
    void Start ()
    {
        // The Send button is shown only while the current speaker is "player".
        sendButton.gameObject.SetActive (SaveFile.Speaker == "player");
    }

    /// ///////////////////////////////////////////////////////////////////////////
    /// DialogueDisplay
    /// ///////////////////////////////////////////////////////////////////////////

    public override void DisplayDialogue (string in_text)
    {
        // Clears any read receipt left from the previous line.
        status.text = string.Empty;

        if (SaveFile.Speaker == "player")
        {
            // Player text goes into the base class's typer and stays there until SendMessageButton
            // posts it as a bubble.
            typer.SetString (in_text);

            _game.PhoneHasPendingText = true;
            sendButton.gameObject.SetActive (true);
        }
		else
        {
            sendButton.gameObject.SetActive (false);

            // Two delays are chained here. With messageDisplaySpeed 0.5, AddTextMessage starts at
            // about 0.5 s and AdvanceStory fires at about 1.0 s.
            LeanTween.delayedCall (messageDisplaySpeed, () => {
                if (firstMessageReceivedThisSession) {
                    AppGlobal.instance.sfx.PlayOneShot (_receivedMessage);
                    firstMessageReceivedThisSession = false;
                }

                AddTextMessage (in_text, SaveFile.Speaker);
                LeanTween.delayedCall (messageDisplaySpeed, _game.AdvanceStory);
            });
        }
    }

    public void AddTextMessage (string in_message, string in_speaker)
    {
        // Localized before the match, as the stored contents are. Empty text and repeats are
        // dropped without a bubble.
        in_message = LocalizeString (in_message);
        if (string.IsNullOrEmpty (in_message) || _displayedMessages.Exists (in_phoneMessage => in_phoneMessage.messageContents == in_message)) {
            return;
        }

        // Slides the holder up by one text bubble's height over messageDisplaySpeed.
        LeanTween.moveY (_holderTransform, _holderOrigin.y + textMessageHeight, messageDisplaySpeed);

        // The fudge factor lets the slide finish before the holder is reset and the new bubble is
        // parented to it.
        LeanTween.delayedCall (messageDisplaySpeed + Configuration.TIMING_FUDGE_FACTOR, () => {
            _holderTransform.anchoredPosition = _holderOrigin;

            // "player" uses the sent template, and any other speaker uses the received one.
            string messageTemplate = in_speaker == "player" ? "PhoneMessageSent" : "PhoneMessageReceived";
            GameObject bubble = Instantiate (Resources.Load <GameObject> (messageTemplate), _holderTransform);
            bubble.GetComponentInChildren <Text> ().text = in_message;

            PhoneMessage message = bubble.GetComponent <PhoneMessage> ();
            message.senderImage.texture = LoadSpeakerImage (in_speaker);
            message.messageContents = in_message;

            _displayedMessages.Add (message);

            // Saved as type "text" with the localized contents, the same value that is matched for
            // repeats.
            SaveFile.AddPhoneMessage (in_message, in_speaker, "text");
            // Runs after the new bubble is added, and checks and removes at most the oldest
            // bubble.
            ClearOutMessagesNoLongerVisible ();
        });
    }

    /// <param name="in_message">In message.</param>
    private static string LocalizeString (string in_message)
    {
        // English returns the input unchanged. Other languages map the English text to a string ID
        // and fetch that ID's translation.
        if (SaveFile.Language != "en")
        {
            string stringID = StringLocalizer.GetStringIDFromEnglishText (in_message);
            in_message = StringLocalizer.GetString (stringID);

            if (debug) 
            {
                DebugUtils.LogYellow ("Looking up translation for: " + stringID + "\r\n" + in_message, true);
            }
        }

        return in_message;
    }

    /// <param name="in_imageFileName">i.e. cafe</param>
    /// <param name="in_speaker">i.e. player</param>
    public void AddImageMessage (string in_imageFileName, string in_speaker)
    {
        // Repeats are matched on the image file name, not localized text.
        if (string.IsNullOrEmpty (in_imageFileName) || _displayedMessages.Exists (in_phoneMessage => in_phoneMessage.messageContents == in_imageFileName))
        {
            return;
        }

        // Unlike text messages, the clear-out here runs before the slide rather than after the
        // bubble is added.
        ClearOutMessagesNoLongerVisible ();

        LeanTween.moveY (_holderTransform, _holderOrigin.y + imageMessageHeight, messageDisplaySpeed);

        LeanTween.delayedCall (messageDisplaySpeed + Configuration.TIMING_FUDGE_FACTOR, () =>
        {
            _holderTransform.anchoredPosition = _holderOrigin;

            string           messageTemplate = in_speaker == "player" ? "PhoneImageSent" : "PhoneImageReceived";
            GameObject       bubble          = Instantiate (Resources.Load <GameObject> (messageTemplate), messageHolder.transform);
            string           filename        = "phoneimg/" + in_imageFileName;
            Texture          photograph      = Resources.Load <Texture> (filename);
            // Falls back to a variant named for the gender presentation, such as "phoneimg/cafe"
            // becoming "phoneimg/cafe_" plus SaveFile.GenderPresentation. If neither resource
            // exists, the texture is left null.
            if (photograph == null)
            {
                string genderedFilename = filename + "_" + SaveFile.GenderPresentation;
                photograph = Resources.Load <Texture> (genderedFilename);
            }
            
            bubble.GetComponentInChildren <RawImage> ().texture = photograph;

            PhoneMessage message = bubble.GetComponent <PhoneMessage> ();
            message.messageContents = in_imageFileName;
            _displayedMessages.Add (message);

            SaveFile.AddPhoneMessage (in_imageFileName, in_speaker, "photo");
        });
    }

    /// <summary>
    /// The "read" receipt at the bottom of the phone's screen.
    /// </summary>
    public void SetStatus (string in_text)
    {
        // Raises the pending-text flag, the same flag DisplayDialogue raises for player lines.
        _game.PhoneHasPendingText = true;

        // Uses the same English-to-ID lookup as LocalizeString.
        if (SaveFile.Language != "en")
        {
            string stringID = StringLocalizer.GetStringIDFromEnglishText (in_text);
            in_text = StringLocalizer.GetString (stringID);

            if (debug) 
            {
                DebugUtils.LogYellow ("Looking up translation for: " + stringID + "\r\n" + in_text, true);
            }
        }

        status.text = in_text;
    }

    /// <summary>
    /// "Send" button for manual text entry in the Phone mode.
    /// </summary>
    public void SendMessageButton ()
    {
        // Taps are ignored while the debug tool is active or within SECONDS_BETWEEN_TAPS_CLICKS
        // plus the fudge factor of the last accepted tap.
        if (DebugSettings.debugToolActive == false && Time.time > _lastClick + Configuration.SECONDS_BETWEEN_TAPS_CLICKS + Configuration.TIMING_FUDGE_FACTOR)
        {
            // A null currentTextTyper counts as finished, and one that is still typing blocks the
            // send.
            if (currentTextTyper == null || currentTextTyper.IsComplete)
            {
                if (PhoneDisplay.debug)
                {
                    Debug.Log ("SendMessage()");
                }

                // Time of the last accepted send, checked by the tap-interval test above.
                _lastClick = Time.time;
                AddTextMessage (display.text, SaveFile.Speaker);
                // Clear empties the input text and marks the typer complete.
                typer.Clear ();

                // Waits one tap interval before clearing the pending flag and advancing the story.
                LeanTween.delayedCall (Configuration.SECONDS_BETWEEN_TAPS_CLICKS, () =>
                {
                    _game.PhoneHasPendingText = false;
                    _game.AdvanceStory();
                });
            }
        }
    }

    /// ///////////////////////////////////////////////////////////////////////////
    /// Dialog Clear-Out
    /// ///////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// When playing introduction scene, user may want to quit mid-convo.
    /// Load/New buttons will take care of the clean-up.
    /// </summary>
    public void ClearAllMessages ()
    {
        // Works from a copy because RemoveMessage takes items out of _displayedMessages, and a
        // foreach over the live list would throw.
        var removeMessages = new System.Collections.Generic.List <PhoneMessage> (_displayedMessages);
        foreach (PhoneMessage message in removeMessages)
        {
            RemoveMessage (message);
        }
    }

    private void ClearOutMessagesNoLongerVisible ()
    {
        if (_displayedMessages.Count > 0)
        {
            // Only the oldest bubble is checked. It is removed once its local y is above zero,
            // meaning it sits above the holder's origin.
            if (_displayedMessages [0].transform.localPosition.y > 0)
            {
                RemoveMessage (_displayedMessages [0]);
            }
        }
    }

    private void RemoveMessage (PhoneMessage in_message)
    {
        if (debug)
        {
            Debug.Log ("Destroying Message: " + in_message.messageContents);
        }

        _displayedMessages.Remove (in_message);
        // Also drops the saved record, matched by its contents.
        SaveFile.RemovePhoneMessage (in_message.messageContents);

        Destroy (in_message.gameObject);
    }

    /// ///////////////////////////////////////////////////////////////////////////
    /// Helpers
    /// ///////////////////////////////////////////////////////////////////////////

    private static Texture LoadSpeakerImage (string in_speaker)
    {
        // The player uses the gender-presentation folder and other speakers use their own name,
        // giving for example "characters/<speaker>/texting".
        string filename = "characters/" + ((in_speaker == "player") ? SaveFile.GenderPresentation : in_speaker) + "/texting";
        return Resources.Load <Texture2D> (filename);
    }
}
