/*
 * Opens the variable editor for one list entry: it shows the entry's name and current SaveFile
 * value, or "[undefined]", swaps the scroll view for the editor, and gives DebugTool a callback
 * that writes a new value into this entry's label.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugVarsInputField : MonoBehaviour
{
    public delegate void UpdateButtonDisplayDelegate(string in_value);

    [Header("References")]
    public Text variableName;
    public Text variableValue;

    public void EditGivenVariable()
    {
        GameController game = FindObjectOfType<GameController>();

        game.debugTool.variableDebugEditorName.text = variableName.text;
        game.debugTool.variableDebugEditorOldValue.text = SaveFile.variables.ContainsKey(variableName.text) ? SaveFile.variables[variableName.text] : "[undefined]";

        game.debugTool.variableDebugScrollView.gameObject.SetActive(false);
        game.debugTool.variableDebugEditor.gameObject.SetActive(true);

        game.debugTool.updateButtonDisplay = (in_value) =>
        {
            variableValue.text = in_value;
        };
    }
}
