/*
 * Fills the four text lines of one save-slot button. It reads a slot's save preview, or
 * new-character details when a new game is being started. UpdateMetadata runs on Start and again
 * whenever it is called after saving, loading or erasing. ReportEmpty blanks the lines and shows
 * the empty-slot caption instead.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Updates the left-aligned text lines inside the various SaveSlot buttons.
/// </summary>
public class SaveSlotsMetadataUpdate : MonoBehaviour
{
    [Header ("Configuration")]
    public int followSlot;

    [Header ("References")]
    public Text timeLine;
    public Text nameLine;
    public Text episodeLine;
    public Text partnerLine;

    /// ///////////////////////////////////////////////////////////////////////////

    void Start ()
    {
        UpdateMetadata ();
    }

    public void UpdateMetadata (bool in_isNewGame = false)
    {
        if (in_isNewGame)
        {
            // A new game has no saved data yet, so the current time and episode 1 are shown.
            timeLine.text    = System.DateTime.Now.ToString (CultureInfo.InvariantCulture);
            nameLine.text    = NewCharacterDetails.name + "'s Story";
            episodeLine.text = "Episode 1";
            partnerLine.text = string.Empty;
        }
        else
        {
            SaveMetadata meta;
            // A negative followSlot makes this entry follow the active slot and show only its
            // autosave preview. Otherwise the fixed slot's user save is preferred, and its
            // autosave is used when the user save preview is null.
            if (followSlot < 0)
            {
                meta = SaveFile.PreviewFromFile (AppSettings.SaveSlot, false);
            }
            else
            {
                meta = SaveFile.PreviewFromFile (followSlot, true) ?? SaveFile.PreviewFromFile (followSlot, false);
            }

            if (meta == null)
            {
                ReportEmpty ();
                return;
            }

            timeLine.text    = meta.timestamp;
            nameLine.text    = meta.playerName + "'s Story";
            episodeLine.text = meta.episode;
            // With no dating value the line stays blank. Otherwise it shows a heart, kept as a
            // text glyph by U+FE0E, followed by the capitalized name.
            partnerLine.text = string.IsNullOrEmpty (meta.dating) ? string.Empty : 
                "\u2665\uFE0E " + SharedUtils.CapitalizeName (meta.dating);
        }
    }

    public void ReportEmpty ()
    {
        timeLine.text    = string.Empty;
        nameLine.text    = string.Empty;
        episodeLine.text = "Save Story";
        partnerLine.text = string.Empty;
    }
}
