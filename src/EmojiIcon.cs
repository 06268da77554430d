using UnityEngine;
using UnityEngine.UI;

// Script to hold and display emoji icons


/// <para>@class 	EmojiIcon							  				</para>
/// <para>@brief 	A script to display emoji images					</para>
/// 
/// @class EmojiIcon
///
/// @details This script can be used to load and display emoji images through a reference
///          to the contained RawImage
/// 
public class EmojiIcon : MonoBehaviour
{
    [Header("References")]
    public RawImage emojiImage;

    // This is the resource name of the current emoji texture being displayed, not it's path
    private string _currentResource;

	
	/// <summary>
	/// Display  the emoji specified by a given name. Emoji are stored in textures.
	/// </summary>
	/// <param name="in_emojiName">In_emoji name.</param>
    public void DisplayEmoji(string in_emojiName)
    {   
        if( string.IsNullOrEmpty(in_emojiName))
        {
			// Render empty emoji
            emojiImage.color = Color.clear;
            // The cache is cleared so that showing the same emoji again reloads it.
            _currentResource = string.Empty;
        }
        else
        {
			// Load an emoji if requested one is different
            string resourceName = "emoji/" + in_emojiName.ToLower();

            // The texture loads only when the name changes, which avoids a Resources.Load on every
            // call.
            if ( _currentResource != resourceName )
            {
                Texture newEmojiSprite = Resources.Load<Texture>(resourceName);
                emojiImage.texture = newEmojiSprite;
                _currentResource = resourceName;
            }

            emojiImage.color = Color.white;
        }
    }
}
