using System.Xml;
using UnityEngine;

// Script to display the reader avatar phone

namespace StoryParsers
{


/// <para>@class 	PhoneStatusParser					  				</para>
/// <para>@brief 	Displays the player avatar phone & status.			</para>
/// 
/// @class PhoneStatusParser
///
/// @details Displays the player avatar phone and sets its status to a new value.
///          Clears the speak name and icon and fades the dialogue box before presenting the phone so that
///          the game would not appear to lock up while the phone opens when activating messenger mode.
///

public class PhoneStatusParser : MonoBehaviour
{
	public static bool debug = false;

    // Turns the player avatar phone on if it isn't already, sets the status, and creates a terminal advance story call.
    public static void ParseTag(XmlNode in_node)
    {
		if (debug) DebugUtils.Log("[PhoneStatusParser] " + in_node.OuterXml + "watch: " + in_node.Name, debug);

		var _game = FindObjectOfType<GameController>();

        // After this the contents are presented as a loading phone status.
        if( !_game.phoneDisplay.isActiveAndEnabled )
        {
            SharedUI.ShowPhone(_game, true);

            _game.phoneDisplay.firstMessageReceivedThisSession = true;
        }

        // Speaker and dialogue are cleared before the status appears, so the screen does not look
        // frozen while the phone opens.
        SharedUI.HideSpeaker(_game);
        _game.HideDialogue();

        _game.phoneDisplay.SetStatus(in_node.InnerText);
		
        // The pending-text flag is cleared just before advancing, one second later, so the status
        // stays up that long.
        LeanTween.delayedCall( Configuration.SECONDS_TO_TRANSITION_ON_PHONE_MESSAGE, () => { _game.PhoneHasPendingText = false; _game.AdvanceStory(); } );
    }
}
}
