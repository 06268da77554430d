using System.Xml;
using System.Collections.Generic;
using UnityEngine;

// Script to parse thoughts from a character
// see also LangStoreHarvester

namespace StoryParsers
{


/// <para>@class 	ThoughtParser						  				</para>
/// <para>@brief 	Defines a character's interior voice.				</para>
/// 
/// @class ThoughtParser
///
/// @details Provides the thought words of a character.
///
/// Also accepts a | character in the text portion of the tag, which is interpreted
/// as the end of a dialogue segment, automatically prompting the user to click to continue themselves.
/// GameController->SetDialogueSegments is the responsible method for this behavior.
///
/// This tag is identical in behavior to a normal speak tag, but displays the text as a thought.
/// In phone mode the cached speaker profile is restored afterwards.
///

public class ThoughtParser : MonoBehaviour
{
	public static bool debug = false;

    // Shows the character's thought.
    public static void ParseTag(XmlNode in_node)
    {
		if (debug) Debug.Log ("[ThoughtParser] " + in_node.OuterXml + "watch: " + in_node.Name);

        var game = FindObjectOfType<GameController>();

        string dialogue = XmlUtils.GetStringValue(in_node, "en");

        // Translate
        if (SaveFile.Language != "en")
        {
            string id = StringLocalizer.GetStringIDFromEnglishText(dialogue);
            dialogue = StringLocalizer.GetString(id);

            if ( debug ) DebugUtils.LogYellow("Looking up translation for: " + id + "\r\n" + dialogue, true);
        }

        // Split works as in TextParser, but a new list is made on each call instead of sharing
        // one.
        string[] splitDialouge = dialogue.Split(new[] { "|" }, System.StringSplitOptions.None);
        List<string> dialoguePages = new List<string>();
        foreach ( string s in splitDialouge )
        {
            dialoguePages.Add(s);
        }

        // Thoughts are shown as plain segments and never as a choice, so the last argument is
        // false.
        game.SetDialogueSegments( dialoguePages, "thought", false ); // Thoughts don't offer a choice

        // Revert player icon to normal
        if ( SaveFile.DisplayMode == "phone" )
        {
            // No icon to display in phone mode, but need to restore our cached speaker for next turn.
            RestoreSpeakerProfile(game);
        }

        game.AdvanceStory();
    }

    private static void RestoreSpeakerProfile( GameController in_game )
    {
        SharedUI.SetSpeaker(SaveFile.Speaker, SaveFile.SpeakerMood, SaveFile.SpeakerNickname, in_game);
    }
}
}
