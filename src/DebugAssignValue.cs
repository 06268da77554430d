/*
 * Writes an edited debug variable into SaveFile.variables and pushes the new text back to its list
 * entry through the debug tool's updateButtonDisplay delegate. It then reports the change in the
 * debug status text, hides the editor and shows the variable list again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugAssignValue : MonoBehaviour
{
    private GameController _game;

    [Header("References")]
    public Text variableName;
    public Text variableValue;

    public void AssignGivenValue()
    {
        SaveFile.variables[variableName.text] = variableValue.text;

        // This delegate is only set by DebugVarsInputField.EditGivenVariable, so an entry must
        // have been opened for editing first.
        _game.debugTool.updateButtonDisplay(variableValue.text);

        SharedUI.DisplayDebugStatus(variableName.text + " = " + variableValue.text + " (Debug Tool)", _game.debugTool.variableDebugDisplay);

        CloseEditor();
    }

    public void CloseEditor()
    {
        _game.debugTool.variableDebugEditorNewValue.text = string.Empty;
        _game.debugTool.variableDebugEditor.gameObject.SetActive(false);
        _game.debugTool.variableDebugScrollView.gameObject.SetActive(true);
    }

    private void Awake()
    {
        _game = FindObjectOfType<GameController>();
    }
}
