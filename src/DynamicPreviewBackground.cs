using UnityEngine;
using UnityEngine.UI;

// Script to load correct background image


/// <para>@class 	DynamicPreviewBackground			  				</para>
/// <para>@brief 	A script to load correct background based on episode</para>
/// 
/// @class DynamicPreviewBackground
///
/// @details This script can be used to load either the title screen or preview images,
///          depending o whether or not the player is playing the next episode or not
/// 

public class DynamicPreviewBackground : MonoBehaviour
{

    [Header("Configuration")]
    public bool useNextEpisodeTitleCard;

    [Header("References")]
    public RawImage previewBackground;

    // Determines which preview image to apply to itself
    void Start ()
    {
        int episode = Configuration.NumberForEpisode(SaveFile.CurrentEpisode);
        // Episode numbers above 9 are lowered by one before texture lookup, so 10 and 9 share the
        // same images.
        if( episode > Configuration.LAST_EPISODE_NUMBER )
        {
            episode--;
        }
        // The title card uses the following episode's number; the preview uses the current one.
        string backgroundPreviewId = useNextEpisodeTitleCard ? Configuration.TitleCardTextureNameForEpisodeNumber(episode + 1) : Configuration.PreviewTextureNameForEpisodeNumber(episode );

        previewBackground.texture = Resources.Load<Texture>(backgroundPreviewId);
    }
}
