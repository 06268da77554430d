using UnityEngine;
using UnityEngine.UI;
using System.Xml;

// Script to parse background tags

namespace StoryParsers
{


/// <para>@class 	BackgroundParser					  				</para>
/// <para>@brief 	Changes the background image.						</para>
/// 
/// @class BackgroundParser
///
/// @details A tag to change the background image.
/// 
/// This script supports templates based on character gender
/// for the purposes of using certain backgrounds that contain body shapes.
/// 
/// Supports cross fade changes and hides active background characters to comply with backgroundchar parser.
///


public class BackgroundParser : MonoBehaviour
{
    public static bool debug = false;

    // Changes the background image
    public static void ParseTag(XmlNode in_node)
    {
        var game = FindObjectOfType<GameController>();

        // Prep new/previous background details
        string previousBackground = ((null != game.background) && (null != game.background.texture)) ? "backgrounds/" + game.background.texture.name : string.Empty;
        string newBackground      = "backgrounds/"+ in_node.InnerText;
        // Gendered variants share the base name plus "_" and the gender, so "park" becomes
        // "backgrounds/park_" followed by the gender value.
        string newBackgroundGendered = newBackground + "_" + SaveFile.GenderPresentation;

		if (debug) DebugUtils.LogGreen( "[BackgroundParser] bg: " + newBackground + " gendered bg: " + newBackgroundGendered, true );

        // Showing the same background again, plain or gendered, skips the load and fade, so
        // repeated tags do not flicker.
        if ( previousBackground != newBackground && previousBackground != newBackgroundGendered)
        {
            // Get appropriate background/gendered background
            Texture newBackgroundTexture = LoadCorrectBackgroundTexture(newBackground, newBackgroundGendered);

            FadeInNewBackground(newBackgroundTexture, game);
        }

        // Remove any active background characters
        SharedUI.RemoveAllCharatcersFromBackground(game);


        // Ensures XML runs in correct order
        LeanTween.delayedCall(game.gameObject, 0.5f, game.AdvanceStory);
    }

    private static Texture LoadCorrectBackgroundTexture( string in_newBackgroundName, string in_newBackgroundGenderedName )
    {
        // The plain name is tried first; the gendered name is a fallback and is saved even if that
        // load also comes back null.
        Texture newBackgroundTexture = Resources.Load<Texture>( in_newBackgroundName );
        if (null != newBackgroundTexture)
        {
            SaveFile.Background = in_newBackgroundName;
        }
        else
        {
            newBackgroundTexture = Resources.Load<Texture>( in_newBackgroundGenderedName );
            SaveFile.Background  = in_newBackgroundGenderedName;
        }

        return newBackgroundTexture;
    }

    private static void FadeInNewBackground(Texture in_newBackgroundTexture, GameController in_game)
    {
        // The fader takes the old image at full opacity above the new one and then fades to clear,
        // making a crossfade.
        in_game.backgroundFader.texture = in_game.background.texture;
        in_game.backgroundFader.color   = Color.white;

        in_game.background.texture = in_newBackgroundTexture;

        LeanTween.alpha( in_game.backgroundFader.rectTransform, 0, Configuration.BACKGROUND_CROSSFADE_TIME );
    }
}
}
