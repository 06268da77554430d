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
        // Episode numbers below specialEpisodesBeginAt open the main list, all others open the
        // special list.
        int slotted_forward = Configuration.NumberForEpisode (SaveFile.CurrentEpisode);

        if (slotted_forward < specialEpisodesBeginAt)
        {
            episodeListButton.Select ();
            // Invoking onClick runs the tab's own handlers too, not just the highlight.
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
        // Episode numbers start at 1 and list indices at 0, e.g. episode 3 selects episodes[2].
        int slotted_min = Configuration.NumberForEpisode (SaveFile.CurrentEpisode) - 1;

        episodes [slotted_min].Select ();
        episodes [slotted_min].onClick.Invoke ();
    }
}
