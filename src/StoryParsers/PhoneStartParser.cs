using System.Xml;
using UnityEngine;

// script for firing up the player avatar phone, and closing the character bust anim.

namespace StoryParsers
{


/// <para>@class 	PhoneStartParser					  				</para>
/// <para>@brief 	A tag to turn on the phone in mid conversation.		</para>
/// 
/// @class PhoneStartParser
///
/// @details A tag to display the player avatar phone and hide the regular UI.
///
/// Also sets the firstMessageReceivedThisSession flag to prevent the special case
/// of side effects if you were to enter through a phone activation on a phone mode episode.
///


public class PhoneStartParser : MonoBehaviour
{
	public static bool debug = false;

	// Turns the player avatar phone live and closes the conversation pane
    public static void ParseTag(XmlNode in_node)
    {
		if (debug) DebugUtils.LogGreen ("[PhoneStartParser]", debug);

        // Don't skip the phone
        if ( DebugSettings.SkipUntilPhone )
        {
            DebugSettings.SkipUntilPhone = false;
        }

        var game = FindObjectOfType<GameController>();
		SharedUI.ShowPhone( game, true );

		// We are starting the phone mode of the game midway. Bad things happen if this flag is not set.
		game.phoneDisplay.firstMessageReceivedThisSession = true;

        // Small delay to return back to game
        LeanTween.delayedCall(Configuration.SECONDS_TO_TRANSITION_PHONE_MODE, game.AdvanceStory);
    }
}
}
