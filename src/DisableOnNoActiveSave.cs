using UnityEngine;
using UnityEngine.UI;

// script to disable buttons if we haven't saved a current game


/// <para>@class 	DisableOnNoActiveSave				  				</para>
/// <para>@brief 	Enables/disables a button if a game has been played	</para>
/// 
/// @class DisableOnNoActiveSave
///
/// @details Helps with player navigation in menus

public class DisableOnNoActiveSave : MonoBehaviour {

	private Button _thisButton;

    // Assigns the button this script is attached to to a private variable
	void Start ()
    {
		_thisButton = GetComponent<Button>();
	}

    // Disables the button if the player isn't playing in an existing save
    void Update ()
    {
		// Checked every frame so the button follows slot changes made while this menu is open.
		_thisButton.interactable = SaveFile.SaveExistsForSlot(AppSettings.SaveSlot);		
	}
}
