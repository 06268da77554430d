using System.Xml;
using System.Collections.Generic;
using UnityEngine;

// script to handle a tag for dialogue

namespace StoryParsers
{


/// <para>@class 	TextParser							  				</para>
/// <para>@brief 	Defines the spoken words of a character.			</para>
/// 
/// @class TextParser
///
/// @details Provides the spoken words of a character.
///
/// Also accepts a | character in the text portion of the tag, which is interpreted
/// as the end of a dialogue segment, automatically prompting the user to click to continue themselves.
/// The | command is also used by LangStoreCreator in order to extract multiple strings for one <p></p> block.
///

public class TextParser : MonoBehaviour
{
	public static bool debug = false;

    // text tag which parses its paragraphs break using "|" symbol to create multiple bubbles
    public static void ParseTag(XmlNode in_node)
    {
		if (debug) Debug.Log ("[TextParser] " + in_node.OuterXml + "watch: " + in_node.Name);

        var game = FindObjectOfType<GameController>();

        // The English text is the lookup key; other languages map it to a string id and then to
        // the translated text.
        string dialogue = XmlUtils.GetStringValue(in_node, "en");

        // Translate
        if (SaveFile.Language != "en")
        {
            string id = StringLocalizer.GetStringIDFromEnglishText(dialogue);
            dialogue = StringLocalizer.GetString(id);

            if ( debug ) DebugUtils.LogYellow("Looking up translation for: " + id + "\r\n" + dialogue, true);
        }

        // Each "|" starts a new bubble: "Hi|Bye" gives two segments, and a trailing "|" adds an
        // empty one.
        string[] splitDialouge = dialogue.Split( new[] { "|" }, System.StringSplitOptions.None );
        // One shared list is cleared and refilled on every call, so a receiver that keeps the
        // reference sees it change on the next text tag.
        DIALOGUE.Clear();
        foreach (string s in splitDialouge)
        {
            DIALOGUE.Add(s);
        }
        
        SharedUI.SetDialogueOnActiveDisplay(DIALOGUE, game);

		// proceed to next line of form
        game.AdvanceStory();
    }

    private static readonly List<string> DIALOGUE = new List<string>();
}
}
