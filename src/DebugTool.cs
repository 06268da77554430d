/*
 * Handles the debug panel's buttons: clearing saves or settings before returning to MainMenu, and
 * flipping each DebugSettings flag, whose setters show the status messages. It also holds the
 * variable list and editor UI that DebugVarsInputField and DebugAssignValue switch between, along
 * with the updateButtonDisplay callback that the first sets and the second calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugTool : MonoBehaviour
{
    private GameController _game;

    [Header("References")]
    public GameObject debugWarningPanel;
    public GameObject debugOverlayPanel;
    public Text variableDebugDisplay;
    public GameObject variableDebugContent;
    public GameObject variableDebugScrollView;
    public GameObject variableDebugEditor;
    public Text variableDebugEditorName;
    public Text variableDebugEditorOldValue;
    public InputField variableDebugEditorNewValue;
    /// <summary>
    /// Holds only the entry opened most recently, since each EditGivenVariable call replaces it.
    /// </summary>
    public DebugVarsInputField.UpdateButtonDisplayDelegate updateButtonDisplay;

    private void Start()
    {
        _game = FindObjectOfType<GameController>();
    }

    public void ClearSaves()
    {
        SaveFile.EraseAllSaveSlots();
        SceneManager.LoadScene("MainMenu");
    }

    public void ClearSettings()
    {
        // The file is deleted before the in-memory settings are reset, and then MainMenu reloads
        // with the defaults.
        FileUtils.DeleteSettingsFile();
        AppSettings.Reset();
        SceneManager.LoadScene("MainMenu");
    }

    public void ToggleDisableSaving()
    {
        DebugSettings.DisableSaving = !DebugSettings.DisableSaving;
    }

    public void ToggleLoadStoryFromStart()
    {
        DebugSettings.LoadStoryFileFromStartPosition = !DebugSettings.LoadStoryFileFromStartPosition;
    }

    public void ToggleVerboseMode()
    {
        DebugSettings.VerboseDebugging = !DebugSettings.VerboseDebugging;
    }

    public void ToggleSkipConversations()
    {
        DebugSettings.SkipConversations = !DebugSettings.SkipConversations;
    }

    public void ToggleSkipConversationsUntilChoice()
    {
        // The setter also copies the new value into SkipConversations, so toggling this off stops
        // conversation skipping too.
        DebugSettings.SkipUntilChoice = !DebugSettings.SkipUntilChoice;
    }

    public void ToggleSkipConversationsUntilIf()
    {
        DebugSettings.SkipUntilIf = !DebugSettings.SkipUntilIf;
    }

    public void ToggleSkipConversationsUntilSet()
    {
        DebugSettings.SkipUntilSet = !DebugSettings.SkipUntilSet;
    }

    public void ToggleSkipConversationsUntilPhone()
    {
        DebugSettings.SkipUntilPhone = !DebugSettings.SkipUntilPhone;
    }

    public void ToggleSkipConversationsUntilNewFile()
    {
        DebugSettings.SkipUntilNewFile = !DebugSettings.SkipUntilNewFile;
    }

    public void ToggleDebugToolActive()
    {
        // The flag and the warning panel are flipped separately; the panel's state is read from
        // itself, not from the flag.
        DebugSettings.debugToolActive = !DebugSettings.debugToolActive;
        ToggleDebugUIVisible();
    }

    private void ToggleDebugUIVisible()
    {
        debugWarningPanel.SetActive(!debugWarningPanel.activeSelf);
    }
}
