/*
 * Each time the menu is enabled, it opens the list that holds the current episode and then
 * highlights that episode's button. Each button is selected and its onClick invoked, just as a
 * click would.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game Menu -> Episode -> Change Story -> Episode List
///                                       \ Special Stories
/// </summary>
public class SelectDefaultEpisodeMenuItem : MonoBehaviour
{
    [Header ("UI Child References")]
    public List <Button> episodes;

    public Button episodeListButton;
    public Button specialListButton;

    public int specialEpisodesBeginAt;

    /// ///////////////////////////////////////////////////////////////////////////

    void OnEnable ()
    {
        SelectMenuList ();
        SelectEpisode ();
    }

    private void SelectMenuList ()
    {
        int episodeNumber = Configuration.NumberForEpisode (SaveFile.CurrentEpisode);

        // Episode numbers below specialEpisodesBeginAt use the regular list. For example, if it is
        // 10, episode 10 opens the special list.
        if (episodeNumber < specialEpisodesBeginAt)
        {
            episodeListButton.Select ();
            episodeListButton.onClick.Invoke ();
        }
        else
        {
            specialListButton.Select ();
            specialListButton.onClick.Invoke ();
        }
    }

    private void SelectEpisode ()
    {
        // Episode numbers start at 1, so episode 1 maps to episodes[0]. This single list covers
        // both regular and special episodes.
        int episodeIndex = Configuration.NumberForEpisode (SaveFile.CurrentEpisode) - 1;

        episodes [episodeIndex].Select ();
        episodes [episodeIndex].onClick.Invoke ();
    }
}
