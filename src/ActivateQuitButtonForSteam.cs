using UnityEngine;

// Script for adding QUIT button in Steam build

/// <para>@class 	ActivateQuitButtonForSteam			  				</para>
/// <para>@brief 	Sets up buttons in the Steam build.					</para>
/// 
/// @class ActivateQuitButtonForSteam
///
/// @details Chooses which set of menu items is shown.
///          
///

public class ActivateQuitButtonForSteam : MonoBehaviour
{
    [Header("References")]
    public GameObject steamMenuItems;

    public GameObject standardMenuItems;

    // hides the steam-specific menu items and shows the standard ones
    void Start ()
    {
        // The Steam items are always hidden and the standard ones always shown; nothing here
        // checks the platform.
        steamMenuItems.SetActive(false);
        standardMenuItems.SetActive(true);
    }
}
