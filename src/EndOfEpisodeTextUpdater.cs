using UnityEngine;
using UnityEngine.UI;

// Script to indicate a demo's end

/// <para>@class 	EndOfEpisodeTextUpdater				  				</para>
/// <para>@brief 	Demo end display								 	</para>
/// 
/// @class EndOfEpisodeTextUpdater
///
/// @details Alerts the player that they may wish to buy the next game
///

public class EndOfEpisodeTextUpdater : MonoBehaviour {

    // Reference to the Text object on the end of episode screen
    [Header("References")]
    public Text toBeContinuedText;
    // Reference to the Text object on the end of episode screen which indicates next chapter
    public Text buyEpisodeText;

    // Updates the episode number in the string displayed on screen
    void Start ()
    {
        // The screen always advertises the episode after the one that was just completed.
        int episodeNumber = Configuration.NumberForEpisode(SaveFile.CurrentEpisode) + 1;
        toBeContinuedText.text = "TO BE CONTINUED IN\nEPISODE " + episodeNumber + "!";
        buyEpisodeText.text = "Buy Episode " + episodeNumber;
    }
}
