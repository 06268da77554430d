using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

// Script to parse end episode tags

namespace StoryParsers
{

/// <para>@class 	EndEpisodeParser					  				</para>
/// <para>@brief 	A parser which closes an episode.					</para>
/// 
/// @class EndEpisodeParser
///
/// @details Collects information to write to the log and ends the current episode.
///


public class EndEpisodeParser : MonoBehaviour
{
    // Ends the game session.
    public static void ParseTag(XmlNode in_node)
    {   
        // Completion is logged before ResetEpisode clears the episode state it may need.
        SaveFile.LogCurrentEpisodeCompleted();
        SaveFile.ResetEpisode();
        // "none" is passed so the episode music stops before the end scene loads.
        AppGlobal.instance.PlayAudio("none");
        SceneManager.LoadScene("EndEpisode");
    }
}
}
