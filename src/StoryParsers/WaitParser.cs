using System.Xml;
using UnityEngine;

// script for auto advancing a the next frame of XML after the tag's value in seconds.

namespace StoryParsers
{


/// <para>@class 	WaitParser							  				</para>
/// <para>@brief 	Controls pause times in XML scripts.				</para>
/// 
/// @class WaitParser
///
/// @details Handles tags which time pauses between successive XML scripts.
///

public class WaitParser : MonoBehaviour
{
	public static bool debug = false;

    // Tells the parser to wait a certain amount of seconds. pass the number of seconds in the tags inner text.
    public static void ParseTag(XmlNode in_node)
    {
		if (debug) DebugUtils.LogGreen ("[WaitParser] " + in_node.InnerText + " seconds at " + Time.time, DebugSettings.VerboseDebugging);

        var game = FindObjectOfType<GameController>();
        float waitTime;
        // Unparseable text leaves waitTime at 0, so the story goes on almost at once. The decimal
        // point is a dot whatever the device's locale.
        float.TryParse(in_node.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out waitTime);
        LeanTween.delayedCall(waitTime, game.AdvanceStory);
    }
}
}
