/*
 * Sets up the new-character screen. On start it writes a default name, pronoun and gender into the
 * static NewCharacterDetails, and the toggle and input handlers overwrite those fields as the
 * player picks. Pronoun changes rebuild the preview line from previewDialogueText; gender changes
 * leave the preview alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterMenu : SceneBase {
    [Header("UI References")]
    public Toggle lookFemaleToggle;
    public Toggle lookMaleToggle;
    public Toggle goByTheyToggle;
    public Toggle goBySheToggle;
    public Toggle goByHeToggle;
    public InputField nameEntry;

    public Text previewText;
    [Header("UI References")]
    public string previewDialogueText;

    private void Start() {
        SetDefaultDetails();

        androidBackButtonCallback = GoToMainMenu;

        // Each typed character is checked before it enters the field. Because && binds tighter
        // than ||, a character becomes '□' if it is not a letter, digit, punctuation or
        // whitespace, or if it is a line break, vertical tab, backslash, ampersand or slash. For
        // example, typing '&' inserts '□'.
        nameEntry.onValidateInput = (string in_name, int in_charIndex, char in_charToValidate) => {
            if (
            (!char.IsLetterOrDigit(in_charToValidate)) &&       // Allow for Unicode Alphanumeric, punctuation, whitespace.
            !char.IsPunctuation(in_charToValidate) &&           // Disallow control characters, and characters that could be used for a script attack.
            !char.IsWhiteSpace(in_charToValidate)
            || in_charToValidate == '\n' || in_charToValidate == '\r' || in_charToValidate == '\v'
            || in_charToValidate == '\\' || in_charToValidate == '&' || in_charToValidate == '/' 
                ) // Except: Line breaks
                in_charToValidate = '□'; // replace
            return in_charToValidate;
        };
    }

    private void SetDefaultDetails() {
        NewCharacterDetails.name = "Sasse";
        // The field is filled as well as the data, because EnterName only copies the field back
        // into NewCharacterDetails when it is invoked.
        nameEntry.text = "Sasse";
        NewCharacterDetails.pronoun = "sheHerHers";
        UpdatePreviewText();
        goBySheToggle.isOn = true;
        NewCharacterDetails.gender = "female";
        lookFemaleToggle.Select();
    }

    public void SelectFemale() {
        NewCharacterDetails.gender = "female";
    }

    public void SelectMale() {
        NewCharacterDetails.gender = "male";
    }

    public void SelectThey() {
        NewCharacterDetails.pronoun = "theyThemTheirs";
        UpdatePreviewText();
    }

    public void SelectShe() {
        NewCharacterDetails.pronoun = "sheHerHers";
        UpdatePreviewText();
    }

    public void SelectHe() {
        NewCharacterDetails.pronoun = "heHimHis";
        UpdatePreviewText();
    }

    /// <summary>
    /// Every '&lt;herhimthem/&gt;' tag in the template is replaced. The template itself is never
    /// changed, so each pronoun switch starts again from the original text.
    /// </summary>
    private void UpdatePreviewText() {
        previewText.text = previewDialogueText.Replace(
                "<herhimthem/>",
                PronounUtils.ReplaceHerHimThem(NewCharacterDetails.pronoun, false)
        );
    }

    /// <summary>
    /// Copies the field text as it stands, which has already been filtered by the validator set in
    /// Start.
    /// </summary>
    public void EnterName() {
        NewCharacterDetails.name = nameEntry.text;
    }
}
