using System.Xml;
using UnityEngine;

// adds an image message to the player avatar phone

namespace StoryParsers
{


/// <para>@class 	PhoneImageParser					  				</para>
/// <para>@brief 	Puts an image in a message on the phone.			</para>
/// 
/// @class PhoneImageParser
///
/// @details A tag to display an image in place of player avatar text.
/// 
/// Each image contains its own cooked dialogue and no text need be presented on screen.
/// Avoid deleting the game's XML text, it is used by extraction tools to interpret the image's words.
///


public class PhoneImageParser : MonoBehaviour
{
	public static bool debug = false;

	// Tells the PhoneDisplay to add an image message from the current speaker.
    public static void ParseTag(XmlNode in_node)
    {
		if (debug) Debug.Log ("[PhoneImageParser] " + in_node.OuterXml + "watch: " + in_node.Name);

		var game = FindObjectOfType<GameController>();
		// The image is credited to the saved current speaker, so a speaker tag must come first to
		// set who sent it.
		game.phoneDisplay.AddImageMessage(in_node.InnerText, SaveFile.Speaker);

        // Advances at once; an image message does not wait for a click.
        game.AdvanceStory();
    }
}
}
