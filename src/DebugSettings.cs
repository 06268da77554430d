/*
 * Holds global debug flags as static properties, and every setter shows its change in the Game
 * scene's debug status text. The SkipUntil setters also copy their value into SkipConversations,
 * so the skip-conversations message is sent before any setter's own message. debugToolActive is a
 * plain field and shows nothing.
 */
using UnityEngine;

public static class DebugSettings
{
    private static GameController _game;

    private static bool _displayingSkipStatusUpdate = false;

    private static bool _verboseDebugging = false;
    public static bool VerboseDebugging
    {
        get { return _verboseDebugging; }
        set
        {
            _verboseDebugging = value;
            DebugMessage(value ? "Verbose debugging on" : "Verbose debugging off");
        }
    }

    private static bool _disableSaving = false;
    public static bool DisableSaving
    {
        get { return _disableSaving; }
        set
        {
            _disableSaving = value;
            DebugMessage(value ? "Saving disabled" : "Saving enabled");
        }
    }

    private static bool _loadStoryFileFromStartPosition = false;
    public static bool LoadStoryFileFromStartPosition
    {
        get { return _loadStoryFileFromStartPosition; }
        set
        {
            _loadStoryFileFromStartPosition = value;
            DebugMessage(value ? "Load files from start: on" : "Load files from start: off");
        }
    }

    private static bool _skipConversations = false;
    public static bool SkipConversations
    {
        get { return _skipConversations; }
        set
        {
            _skipConversations = value;
            // Only the switch to off is logged.
            if (!value)
                DebugUtils.Log("Disabling skip", true);

            DebugMessage(value ? "Skipping conversations" : "Not skipping conversations");

            _displayingSkipStatusUpdate = false;
        }
    }

    private static bool _skipUntilChoice = false;
    public static bool SkipUntilChoice
    {
        get { return _skipUntilChoice; }
        set
        {
            _skipUntilChoice = value;
            // SkipUntilChoice sends no message of its own; the SkipConversations message is the
            // only status shown for it.
            SkipConversations = value;
        }
    }

    private static bool _skipUntilSet = false;
    public static bool SkipUntilSet
    {
        get { return _skipUntilSet; }
        set
        {
            _skipUntilSet = value;
            // Clearing one SkipUntil flag also clears SkipConversations even while another is
            // still on: with SkipUntilIf and SkipUntilSet both true, setting SkipUntilSet false
            // leaves _skipUntilIf true but SkipConversations false.
            SkipConversations = value;

            DebugMessage(value ? "Skipping until Set" : "Not skipping until Set");
        }
    }

    private static bool _skipUntilIf = false;
    public static bool SkipUntilIf
    {
        get { return _skipUntilIf; }
        set
        {
            _skipUntilIf = value;
            SkipConversations = value;

            DebugMessage(value ? "Skipping until If" : "Not skipping until If");
        }
    }

    private static bool _skipUntilPhone = false;
    public static bool SkipUntilPhone
    {
        get { return _skipUntilPhone; }
        set
        {
            _skipUntilPhone = value;
            SkipConversations = value;

            DebugMessage(value ? "Skipping until Phone" : "Not skipping until Phone");
        }
    }

    private static bool _skipUntilNewFile = false;
    public static bool SkipUntilNewFile
    {
        get { return _skipUntilNewFile; }
        set
        {
            _skipUntilNewFile = value;
            SkipConversations = value;

            DebugMessage(value ? "Skipping until New File" : "Not skipping until New File");
        }
    }

    /// <summary>
    /// Shows the message in the game's debug status text; outside the Game scene it is not shown.
    /// </summary>
    private static void DebugMessage(string in_message)
    {
        // The controller is looked up on every call instead of being cached, so a controller from
        // an earlier scene is never used.
        _game = Object.FindObjectOfType<GameController>();
        if (_game != null)
        {
            SharedUI.DisplayDebugStatus(in_message, _game.debugTool.variableDebugDisplay);
        }
    }

    /// <summary>
    /// DebugTool toggles this flag, and DebugScriptButton clears it before loading a script.
    /// </summary>
    public static bool debugToolActive = false;
}
