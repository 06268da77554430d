using System.Xml;
using UnityEngine;

// Script to parse audio tags

namespace StoryParsers
{


/// <para>@class 	AudioParser							  				</para>
/// <para>@brief 	Plays the audio named in the tag.					</para>
/// 
/// @class AudioParser
///
/// @details A tag to change the audio that is playing.
///

public class AudioParser : MonoBehaviour
{
    // Plays the audio named in the node's inner text and continues the story.
    public static void ParseTag(XmlNode in_node)
    {
        // The inner text is the audio name; the story continues at once without waiting for
        // playback.
        AppGlobal.instance.PlayAudio(in_node.InnerText);
        FindObjectOfType<GameController>().AdvanceStory();
    }
}
}
