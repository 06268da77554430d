using UnityEngine;
using System.Xml;

// Script to parse advance story tags

namespace StoryParsers
{


/// <para>@class 	AdvanceStoryParser					  				</para>
/// <para>@brief 	A component that parsers tags with no attached info.</para>
/// 
/// @class AdvanceStoryParser
///
/// @details Parsers for ambiguous tags (none that currently exist)
///          or programmer input errors (non-node ids or terminal nodes)
///

public class AdvanceStoryParser : MonoBehaviour
{
	public static bool debug = false;

	/// Handles moving to a new node on an ambiguous tag.
	/// Also handles attempted node redirection to nodes which do not exist.
	public static void ParseTag(XmlNode in_node)
	{
		// Debug logging only prints when both this class flag and verbose debugging are on.
		if (debug) DebugUtils.LogGreen ("[AdvanceStoryParser] handling node: " + in_node.InnerXml, DebugSettings.VerboseDebugging);

		var game        = FindObjectOfType<GameController>();
		var storyParser = FindObjectOfType<XMLStoryParser>();

		// A known node id keeps reading in the current script; any other text is handed to GoTo as
		// the next script to load.
		if( storyParser.IsNode( in_node.InnerText ) )
		{
			// Proceed as usual. Set the next scene in line to revisit.
			game.GoTo( in_node.InnerText );
			// AdvanceStory runs only on the in-script path, since a new script drives its own
			// start.
			game.AdvanceStory();
		}
		else
		{
			// Move to next scene under's control of calling XML script.
			SharedUI.CleanGameUI( game );
			if (debug) DebugUtils.LogGreen ("[AdvanceStoryParser] End of file reached, jumping to next file", DebugSettings.VerboseDebugging);
			game.GoTo( in_node.InnerText );
		}
	}
}
}
