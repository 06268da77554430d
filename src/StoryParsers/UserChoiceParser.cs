using System.Xml;
using UnityEngine;

// script for parsing the player choices

namespace StoryParsers
{

/// <para>@class 	UserChoiceParser					  				</para>
/// <para>@brief 	Displays the user choices of a conversation.		</para>
/// 
/// @class UserChoiceParser 
///
/// @details Sets up the UserChoice display component to show the text and emoji of each choices.
///
/// Also ensures certain UI settings are set to appropriate values prior to setting the UserChoice UI.
/// This behavior may differ if the player is playing in phone mode. 
///
/// Selections are given selection indexes in reverse order (5,4,3,2,1 instead of 1,2,3,4,5)
///


public class UserChoiceParser : MonoBehaviour
{
	public static bool debug = false;

	// Hooks up user choice UI and parses choice emojis and sometimes words.
    public static void ParseTag (XmlNode in_node)
    {
        // Stop skipping once a choice is reached.
        if (DebugSettings.SkipUntilChoice)
        {
            DebugSettings.SkipUntilChoice = false;
        }

        var game = FindObjectOfType<GameController>();

        // Prep our arrays for holding
        string[] ids = ExtractIDs (in_node);

        if ( debug ) DebugUtils.Log ("[UserChoice] " + in_node.OuterXml + "watch: " + in_node.Name
            + "Activating userchoice with options: " + in_node.InnerText, true);

        // Get text and emoji data
        string[] text  = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        string[] emoji = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        // Extra slots stay empty strings, which the primary layout reads to choose the number of
        // rows.
        ParseTextAndEmoji(ids, emoji, text);

        // The speaker is set to the player only if another character is speaking, so the player's
        // existing mood is kept.
        EnsurePlayerIsSpeaker(game);
        HideThoughtsInPhoneMode(game); // No special display requirements to make this clear in phone mode.

        // Setup UI
        UserChoiceDisplay choiceDisplay = SaveFile.DisplayMode == "phone" ? SetUpPhoneChoices(ids) : SetUpPrimaryChoices(text, game, ids);

        // Set the text and emoji
        choiceDisplay.Show(text, emoji);
    }

    // Set speaker name and icon if they are in an unset state to avoid overriding previous states.
    private static void EnsurePlayerIsSpeaker(GameController in_game)
    {
		if (SaveFile.Speaker != "player") 
		{
			SharedUI.SetSpeaker ("player", "neutral",string.Empty, in_game);
		}
    }

    // This command no-ops in primary display mode.
    private static void HideThoughtsInPhoneMode( GameController  in_game )
    {
        if ( SaveFile.DisplayMode == "phone" )
        {
            SharedUI.HideSpeaker(in_game);
            in_game.HideDialogue();
        }
    }

    // Extracts the IDs. Needed to reverse the id selection order to display the options in the correct order.
    private static string[] ExtractIDs(XmlNode in_node)
    {
        // Spaces are removed before the "|" split, so "a | b" gives ids "a" and "b"; after
        // reversing they are "b","a".
        string[] ids = in_node.InnerText.Replace(" ", string.Empty).Split(new[] { "|" }, System.StringSplitOptions.None);
        // The ids are stored in reverse, so text and emoji slots follow that reversed order.
        System.Array.Reverse(ids);

        return ids;
    }

    // Gets and fills the phone's choice display and injects our ids with reversed indexes.
    private static UserChoiceDisplay SetUpPhoneChoices(string[] in_ids )
    {
        var phone = FindObjectOfType<PhoneDisplay>();
        UserChoiceDisplay choiceDisplay = phone.choiceDisplay;
        for ( int choice = 0; choice < in_ids.Length; ++choice)
        {
            // The phone reverses again, so its node ids come in script order while text and emoji
            // stay reversed.
            choiceDisplay.choiceNodes[choice] = in_ids[(in_ids.Length - (choice + 1))];
        }
        return choiceDisplay;
    }

    // Gets and fills the user choice displey and injects our ids with ther ordinary values. Adds a third row if a fifth text value is detected.
    private static UserChoiceDisplay SetUpPrimaryChoices(string[] in_text, GameController in_game, string[] in_ids )
    {
        // A fifth text means five choices, which needs a third row.
        bool usesThreeRows = ! string.IsNullOrEmpty(in_text[4]);
        in_game.SetDialogueSegments(null, "choice", usesThreeRows );
        UserChoiceDisplay choiceDisplay = in_game.choiceDisplay;
        for ( int choice = 0; choice < in_ids.Length; ++choice )
        {
            // The primary display keeps the reversed order, matching the text and emoji slots.
            choiceDisplay.choiceNodes[choice] = in_ids[choice];
        }

        return choiceDisplay;
    }

    // Extracts text and emoji tags. later parsers interpret this correctly and send details to the UserChoiceDisplay.
    private static void ParseTextAndEmoji(string[] in_ids, string[] in_emoji, string[] in_text)
    {
        var parser = FindObjectOfType<XMLStoryParser>();
        for (int id = 0; id < in_ids.Length; ++id)
        {
            // Every id must name a node in the current script, since each one is looked up to read
            // its emoji and choice text.
            in_emoji[id] = XmlUtils.GetStringValue(parser.GetNodeByID (in_ids[id]), "emoji");
            in_text[id]  = XmlUtils.GetStringValue(parser.GetNodeByID (in_ids[id]), "choicetext");
        }
    }
}
}
