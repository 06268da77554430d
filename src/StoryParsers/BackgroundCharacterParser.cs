using System.Xml;
using UnityEngine;

// Script to parse background characters

namespace StoryParsers
{


/// <para>@class 	BackgroundCharacterParser			  				</para>
/// <para>@brief 	Controls coordinate values of background characters.</para>
/// 
/// @class BackgroundCharacterParser
///
/// @details Tag for controlling where background characters appear on screen.
///          
///          Allows characters to be dynamically added on top of existing backgrounds.
///          May or may not accept specific text transitions (no current examples)
///

public class BackgroundCharacterParser : MonoBehaviour
{
    // Changes the location of the character named in the node's inner text. Adds bgchar object if it does not exist yet.
    public static void ParseTag(XmlNode in_node)
    {
        string transitionStyle   = XmlUtils.GetStringValue( in_node, "transition" );
        string characterName     = XmlUtils.GetStringValue( in_node, "name" );

        // A tag without a name is a removal, and the character to remove is read from the removebg
        // attribute.
        if (string.IsNullOrEmpty(characterName))
        {
            // Names are lowercased on both paths so add and remove look up the same key whatever
            // the script's casing.
            characterName = XmlUtils.GetStringValue(in_node, "removebg").ToLower();
            SharedUI.RemoveCharatcerFromBackground(characterName, transitionStyle);

        }
        else
        {
            characterName = characterName.ToLower();
            // The x attribute is the horizontal place on screen; the cast means this tag must be
            // an XmlElement.
            int x = XmlUtils.GetIntValue((XmlElement)in_node, "x");
            SharedUI.AddCharacterToBackground(characterName, x, transitionStyle, true);
        }

        // The story always advances straight after, without waiting for the character transition
        // to finish.
        var game = FindObjectOfType<GameController>();
        game.AdvanceStory();
    }
}
}
