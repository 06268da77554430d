using UnityEngine;
using UnityEngine.UI;

// Script to show an episode locked or unlocked

/// <para>@class 	EpisodeAvailabilityDisplay			  				</para>
/// <para>@brief 	 Episode availability detail display		 		</para>
/// 
/// @class EpisodeAvailablityDisplay 
///
/// @details Will display locked or unlocked feedback about an episode
///          specified by a given id.
///

public class EpisodeAvailabilityDisplay : MonoBehaviour
{

    // Episode number display identification
    [Header("Configuration")]
    public int episodeNumber;

    [Header("UI Child References")]
	// reference to the episode's button
    public Button episodeButton;
	// reference to lock icon display which shows the locked state
    public Image lockImage;
	// reference to the price display of a locked episode
    public Text priceText;
	
	// Determines lock status when the parent object is enabled
    private void OnEnable()
    {
		// Checked on each enable, so a purchase shows up the next time the panel opens.
		if (IAPUtils.GetUnlockStatusForEpisodeNumber (episodeNumber)) {
			SetUnlocked ();
		} else {
			SetLocked ();
		}
	}

	// Shows the price with a lock on top
    public void SetLocked () 
	{
		// The price shows only while locked; unlocking hides the lock but leaves the price text as
		// it was.
		priceText.text = Configuration.GetPriceForEpisode(episodeNumber);
		lockImage.gameObject.SetActive (true);
	}

	// Hides the lock
    public void SetUnlocked () 
	{
		lockImage.gameObject.SetActive (false);
	}
}
