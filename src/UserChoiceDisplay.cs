/*
 * Shows one story choice per toggle, each with text and an emoji, and grows them in one after
 * another. choiceNodes runs parallel to the toggles. A toggle is shown only when its node entry is
 * non-empty, and UserChoiceSelect sends the game to that node. currentChoice holds the index that
 * UserChoiceSelect marks on the first tap, and it is NO_SELECTION while nothing is marked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserChoiceDisplay : MonoBehaviour
{
    /// <summary>
    /// The "nothing marked" value for currentChoice, which UserChoiceSelect refuses as a
    /// choiceIndex.
    /// </summary>
    public const int NO_SELECTION = -1;

    public static bool debug;

    [Header ("Configuration")]
    public string[] choiceNodes;
    public int currentChoice;

    [Header ("References")]
    public GameObject display;
    public GameObject[] choiceToggles;
    public Button selectButton;

    [Header ("Behavior")]
    public float delayBetweenAnimations;

    /// ///////////////////////////////////////////////////////////////////////////

    void Start ()
    {
        display.SetActive (false);
        currentChoice = NO_SELECTION;
    }

    public void Show (string[] in_choices, string[] in_emoji)
    {
        // In phone mode, the texts and emoji are reordered here while choiceNodes keeps its order.
        if (SaveFile.DisplayMode == "phone")
        {
            in_choices = SwapChoicesForBackwardsCompatibility (in_choices);
            in_emoji = SwapChoicesForBackwardsCompatibility (in_emoji);
        }

        // Restores the select button's scale, which UserChoiceSelect sets to zero after
        // confirming.
        ShowSelectButton ();
        SetUpUI (in_choices, in_emoji);

        display.SetActive (true);
    }

    private void ShowSelectButton ()
    {
        if (null != selectButton)
        {
            selectButton.transform.localScale = Vector3.one;
        }
    }

    private void SetUpUI (string[] in_choices, string[] in_emoji)
    {
        float delay = 0f;

        for (var i = 0; i < choiceToggles.Length; i++)
        {
            // in_choices and in_emoji are read at each toggle index, so they need at least as many
            // entries as choiceToggles.
            SetButtonText (choiceToggles [i], in_choices [i]);
            SetButtonEmoji (choiceToggles [i], in_emoji [i]);

            if (DebugSettings.SkipConversations)
            {
                choiceToggles [i].transform.localScale = Vector3.one;
            }
            else
            {
                choiceToggles [i].transform.localScale = Vector3.zero;
                // Each toggle grows from zero over 0.25 s, and its delay rises by
                // delayBetweenAnimations. For example, with 0.1 the delays are 0, 0.1, 0.2 and so
                // on.
                LeanTween.scale (choiceToggles [i], Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutCubic).setDelay (delay);
            }

            // Toggles are still set up and animated even when hidden, and only those with a node
            // are active.
            choiceToggles [i].SetActive (!string.IsNullOrEmpty (choiceNodes [i]));
            delay += delayBetweenAnimations;
        }
    }

    /// <summary>
    /// Reverses the leading non-empty entries and pads the rest with empty strings up to five. For
    /// example, ["Yes","No","","",""] becomes ["No","Yes","","",""]. At least five entries are
    /// needed because index 4 is read, and only five are returned.
    /// </summary>
    private static string[] SwapChoicesForBackwardsCompatibility (string[] in_choices)
    {
        string[] choices;

        if (string.IsNullOrEmpty (in_choices [2]))
        {
            choices = new [] { in_choices [1], in_choices [0], string.Empty, string.Empty, string.Empty };
        }
        else if (string.IsNullOrEmpty (in_choices [3]))
        {
            choices = new [] { in_choices [2], in_choices [1], in_choices [0], string.Empty, string.Empty };
        }
        else if (string.IsNullOrEmpty (in_choices [4]))
        {
            choices = new [] { in_choices [3], in_choices [2], in_choices [1], in_choices [0], string.Empty };
        }
        else
        {
            choices = new [] { in_choices [4], in_choices [3], in_choices [2], in_choices [1], in_choices [0] };
        }

        return choices;
    }

    public static void SetButtonText (GameObject in_button, string in_text)
    {
        // In languages other than English, the English text is mapped to a string ID and its
        // translation is shown.
        if (SaveFile.Language != "en")
        {
            string stringID = StringLocalizer.GetStringIDFromEnglishText (in_text);
            in_text = StringLocalizer.GetString (stringID);

            if (debug)
            {
                DebugUtils.LogYellow ("Looking up translation for: " + stringID + "\r\n" + in_text, true);
            }
        }

        in_button.GetComponentInChildren <Text> ().text = in_text;
    }

    public static void SetButtonEmoji (GameObject in_button, string in_emojiName)
    {
        in_button.GetComponentInChildren <EmojiIcon> ().DisplayEmoji (in_emojiName);
    }
}
