using System.Xml;
using UnityEngine;

// Script to parse character profile names

namespace StoryParsers
{


/// <para>@class 	CharacterParser						  				</para>
/// <para>@brief 	Changes the character name on screen.				</para>
/// 
/// @class CharacterParser
///
/// @details A script to change the character name on screen.
///
/// Fetches appropriate profile icon and name and applies it to the main display.
///

public class CharacterParser : MonoBehaviour
{
    public static void ParseTag(XmlNode in_node)
    {
        // The first child's text is the speaker name; the name attribute is used only when that
        // text is empty.
        string characterName = in_node.ChildNodes[0].InnerText;
        if ( string.IsNullOrEmpty(characterName) )
        {
            characterName = XmlUtils.GetStringValue(in_node, "name");
        }

        // Replace any player names contained in speaker name
        characterName = string.Join("player", characterName.Split(new string[] {SaveFile.PlayerName}, System.StringSplitOptions.None));

        string characterNickname = XmlUtils.GetStringValue( in_node, "nickname" );
        string characterMood     = XmlUtils.GetStringValue( in_node, "mood"     );


        var game = FindObjectOfType<GameController>();

        // Speaker, mood and nickname are set together before advancing, so the next line shows
        // with the right profile.
        SharedUI.SetSpeaker(characterName, characterMood, characterNickname, game);
   
        game.AdvanceStory();
    }
}
}
