using System.Xml;
using UnityEngine;

// Script to parse tags to advance a story (sometimes requiring a click)

namespace StoryParsers
{
/// <para>@class 	ClickToContinueParser				  				</para>
/// <para>@brief 	Handles advancing a story via click or code.		</para>
/// 
/// @class ClickToContinueParser
///
/// @details A tag to advance the story - sometimes requiring a click.
///
/// This tag hides the user's speaking icon and character name.
/// Requires click-based confirmation unless conversations are being skipped.
///


public class ClickToContinueParser : MonoBehaviour
{
	public static bool debug = false;

	// Hides speaker and dialogue, advancing automatically when conversations are skipped.
    public static void ParseTag(XmlNode in_node)
    {
		if (debug) Debug.Log ("[ClickToContinueParser]");

        var game = FindObjectOfType<GameController>();

        // Immediately close speaker pane
        SharedUI.HideSpeaker( game );
        // Fade dialogue
        game.HideDialogue();

        // Only the skip-conversations debug setting continues without a click, after a short 0.1
        // second delay.
        if ( DebugSettings.SkipConversations )
        {
			// Skip dialogue without a click
			LeanTween.delayedCall( Configuration.SECONDS_TO_DELAY_ADVANCE_ON_SKIP_MODE, game.AdvanceStory );
        }
    }
}
}
