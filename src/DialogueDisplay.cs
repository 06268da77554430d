using UnityEngine;
using UnityEngine.UI;

// Script to represent a flexible dialogue area

/// <para>@class 	DialogueDisplay						  				</para>
/// <para>@brief 	 A flexible area to display text		 			</para>
/// 
/// @class DialogueDisplay
///
/// @details Will display text to prompts or other places

public class DialogueDisplay : MonoBehaviour
{
    [Header("Dialogue Display References")]
    public Text display;
    public TextTyper typer;

    // Sets the text display string to the in_text variable
    public virtual void DisplayDialogue(string in_text)
    {
        // The typer shows the text, so it appears over time rather than all at once.
        typer.SetString(in_text);
    }
}
