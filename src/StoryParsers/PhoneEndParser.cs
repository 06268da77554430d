using System.Xml;
using UnityEngine;

// script to send the hide phone command
// creates a terminal delay to auto advance the next XML script

namespace StoryParsers
{


/// <para>@class 	PhoneEndParser						  				</para>
/// <para>@brief 	Hides the player avatar phone.						</para>
/// 
/// @class PhoneEndParser
///
/// @details A tag to hide the player avatar phone.
///
/// Includes a brief auto-advance delay to restart the flow of the conversation.
///

public class PhoneEndParser : MonoBehaviour
{
	public static bool debug = false;

	// Tells the game to hide the phone display/
    public static void ParseTag(XmlNode in_node)
    {
		if (debug) Debug.Log ("[PhoneEndParser]");

        var game = FindObjectOfType<GameController>();

        // Close the conversation window
        SharedUI.HidePhone( game.phoneDisplay );

        // Small delay while phone CRT closes
        LeanTween.delayedCall(1f, game.AdvanceStory);
    }
}
}
