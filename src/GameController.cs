/*
 * Drives a scripted story scene. On start it hides the dialogue displays, registers one handler
 * per XML tag name, restores the autosaved speaker, background and phone state, then loads the
 * saved story file at the saved node and advances. Each advance does one thing, checked in this
 * order: finish an unfinished typewriter, show the next queued dialogue segment, or read the next
 * child tag from the parser and pass it to its registered handler. Unknown tags are skipped by
 * advancing again. SetDialogueSegments and GoTo are the public entry points for queuing text on a
 * chosen display and for jumping within or between files. Left clicks handled in Update call
 * AdvanceStory, gated by the current tag's click flag and a minimum time between clicks.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;



public class GameController : MonoBehaviour
{
	[Header("Debug")]
	public bool debug;
	public bool allowClickToAdvance;

	[Header("Configuration")]
	public float promptDestination;
	public float activeDisplayExtraY;
	public int promptFontSizeStandard;
	public int promptFontSizeForMoreThanThreeChoiceOptions;
	public float secondsToTransitionPrompt;

	[Header("References")]
	public UnityEngine.UI.Text speakerName;
	public UnityEngine.UI.RawImage background;
	public UnityEngine.UI.RawImage backgroundFader;
	public GameObject backgroundCharacterHolder;
	public UnityEngine.UI.RawImage speakerBackground;
	public UnityEngine.UI.RawImage speakerNameBackground;
	public UnityEngine.UI.RawImage speaker;
	public UserChoiceDisplay choiceDisplay;
	public DebugTool debugTool;

	[Header("Referencs - Dialogue Displays")]
	public DialogueDisplay playerDisplay;
	public DialogueDisplay otherDisplay;
	public DialogueDisplay thoughtDisplay;
	public PhoneDisplay phoneDisplay;


    /// <summary>
    /// Display left showing the question while a choice is offered on the player display, or null
    /// when no prompt is raised. Only SetPromptAndClearOldDisplay sets it, and HidePromptWhenNeeded
    /// clears it.
    /// </summary>
    DialogueDisplay _promptDisplay;
    /// <summary>
    /// Local position the prompt display had before it was tweened up to promptDestination, used to
    /// move it back down.
    /// </summary>
    Vector3         _promptDisplayOrigin;
    /// <summary>
    /// Local position of the active display before it was raised for extra choice space.
    /// Vector3.zero means nothing has been recorded yet, so AccommodatePlayerChoices will not move
    /// the display back.
    /// </summary>
    Vector3         _activeDisplayOrigin = Vector3.zero;
    XMLStoryParser  _parser;
    /// <summary>
    /// Time.time of the last accepted advance. Update ignores clicks within
    /// Configuration.SECONDS_BETWEEN_TAPS_CLICKS of it, and skip mode stamps it too.
    /// </summary>
    float           _lastClickAt;

    /// <summary>
    /// Segments still to show on the active display. AdvanceStory shows and removes index 0 before
    /// reading any new tag. SetDialogueSegments stores the caller's list reference itself, so the
    /// caller's list is emptied as segments are shown.
    /// </summary>
    List<string> _dialogueQueue = new List<string>();


    public DialogueDisplay               ActiveDisplay                  { get; private set; }
    public bool                          PhoneHasPendingText            { get; set; }
    /// <summary>
    /// Maps XML tag names to handlers. AdvanceStoryGetNextTag looks up node.Name with the default
    /// case-sensitive string comparison.
    /// </summary>
    public readonly Dictionary<string, Action<XmlNode>> storyCommands   = new Dictionary<string, Action<XmlNode>>();
    /// <summary>
    /// For each tag name, whether a mouse click may advance the story while that tag is current. It
    /// has the same keys as storyCommands because AddParserCommand fills both.
    /// </summary>
    public readonly Dictionary<string, bool> allowClickToAdvanceWithStoryCommand = new Dictionary<string, bool>();



    #region Load Game

    /// <summary>
    /// Order matters here: the parser and command tables must exist before the saved story is
    /// loaded and advanced. The speaker is hidden first so that only a saved speaker shows it
    /// again.
    /// </summary>
    void Start()
    {
        InitScene();
        InitParser();
        SharedUI.HideSpeaker(this);
        LoadSavedGame();
        LoadStoryFile();
    }


    void InitScene()
    {
        playerDisplay   .gameObject.SetActive(false);
        thoughtDisplay  .gameObject.SetActive(false);
        otherDisplay    .gameObject.SetActive(false);
        phoneDisplay    .gameObject.SetActive(false);
    }


    /// <summary>
    /// Clearing first lets this run more than once, since Dictionary.Add throws on a duplicate key.
    /// Only clickToContinue, text and thought let a click advance the story.
    /// </summary>
    void InitParser()
    {
        _parser = GetComponent<XMLStoryParser>();

        storyCommands                               .Clear();
        allowClickToAdvanceWithStoryCommand         .Clear();

        AddParserCommand("clickToContinue", StoryParsers.ClickToContinueParser.ParseTag,            true);
        AddParserCommand("text",            StoryParsers.TextParser           .ParseTag,            true);
        AddParserCommand("thought",         StoryParsers.ThoughtParser        .ParseTag,            true);
        AddParserCommand("audio",           StoryParsers.AudioParser          .ParseTag,            false);
        AddParserCommand("background",      StoryParsers.BackgroundParser     .ParseTag,            false);
        AddParserCommand("bgcharacter",     StoryParsers.BackgroundCharacterParser.ParseTag,        false);
        AddParserCommand("character",       StoryParsers.CharacterParser      .ParseTag,            false);
        AddParserCommand("endChapter",      StoryParsers.EndEpisodeParser     .ParseTag,            false);
        AddParserCommand("ifblock",         StoryParsers.IfParser             .ParseTag,            false);
        AddParserCommand("music",           StoryParsers.AudioParser          .ParseTag,            false); // same parse function as audio
        AddParserCommand("next",            StoryParsers.AdvanceStoryParser   .ParseTag,            false);
        AddParserCommand("endphone",        StoryParsers.PhoneEndParser       .ParseTag,            false);
        AddParserCommand("phoneimg",        StoryParsers.PhoneImageParser     .ParseTag,            false);
        AddParserCommand("phonestatus",     StoryParsers.PhoneStatusParser    .ParseTag,            false);
        AddParserCommand("startphone",      StoryParsers.PhoneStartParser     .ParseTag,            false);
        AddParserCommand("set",             StoryParsers.SetParser            .ParseTag,            false);
        AddParserCommand("userchoice",      StoryParsers.UserChoiceParser     .ParseTag,            false);
        AddParserCommand("wait",            StoryParsers.WaitParser           .ParseTag,            false);
    }


    /// <summary>
    /// Restores visible state from the autosave. An empty saved speaker is taken to mean there is
    /// nothing to restore, so the background, phone messages and background characters are left as
    /// the scene has them.
    /// </summary>
    void LoadSavedGame()
    {
        if (debug)
            DebugUtils.LogGreen("Loading user save file", DebugSettings.VerboseDebugging);

        SaveFile.LoadAutoSave();


        if (String.IsNullOrEmpty(SaveFile.Speaker))
        {
            if (debug)
                DebugUtils.LogGreen("No speaker - skipping rest of load functionality", DebugSettings.VerboseDebugging);
            return;
        }


        background.texture = Resources.Load<Texture>(SaveFile.Background);
        if (debug)              DebugUtils.LogGreen("Loading background: " + SaveFile.Background, DebugSettings.VerboseDebugging);
        if (debug)              DebugUtils.LogGreen("Loading display mode: " + SaveFile.DisplayMode, DebugSettings.VerboseDebugging);


        // In phone mode the phone is brought back and its saved messages are rebuilt before the
        // speaker is set.
        if (SaveFile.DisplayMode == "phone")
        {
            SharedUI.ShowPhone(this, false);
            SharedUI.InstantiateSavedPhoneMessages(phoneDisplay);
        }


        SharedUI.InstantiateSavedBackgroundCharacters();

        if (debug)              DebugUtils.LogGreen("Loading speaker: " + SaveFile.Speaker + "," + SaveFile.SpeakerMood + "," + SaveFile.SpeakerNickname, DebugSettings.VerboseDebugging);
        SharedUI.SetSpeaker(SaveFile.Speaker, SaveFile.SpeakerMood, SaveFile.SpeakerNickname, this);
        SharedUI.SetDialogueOnActiveDisplay(null, this);
    }


    /// <summary>
    /// Loads BaseURL/Filename as a Resources path, moves to the saved node id and advances at once,
    /// so the node's first tag runs immediately. For example, base "ep1" with file "intro" loads
    /// the Resources path "ep1/intro".
    /// </summary>
    void LoadStoryFile()
    {
        if (debug)
            DebugUtils.LogGreen("Loading Story File: " + SaveFile.Filename + " from episode " + SaveFile.BaseURL + " at position " + SaveFile.PositionInFile, DebugSettings.VerboseDebugging);


        // Reaching a new file ends the debug skip-until-new-file mode.
        if (DebugSettings.SkipUntilNewFile == true)
            DebugSettings.SkipUntilNewFile = false;


        HideDialogue();

        string file = SaveFile.BaseURL + "/" + SaveFile.Filename;
        _parser.LoadFile(file);
        _parser.GoToNode(SaveFile.PositionInFile);

        AdvanceStory();
    }



    /// <summary>
    /// A node id that exists in the current file moves there and is saved as the position, but does
    /// not advance by itself. Any other string is taken as a file name and loaded from node "0",
    /// which does advance through LoadStoryFile.
    /// </summary>
    public void GoTo(string in_position)
    {
        if (_parser.IsNode(in_position)) 
        {
            if (debug) DebugUtils.LogGreen("GoTo - moving to positionInFile: " + in_position, DebugSettings.VerboseDebugging);

            _parser.GoToNode(in_position);
            SaveFile.PositionInFile = in_position;
        }
        else 
        {
            if (debug) DebugUtils.LogGreen("GoTo - moving to new file: " + in_position, DebugSettings.VerboseDebugging);

            SaveFile.Filename = in_position;
            SaveFile.PositionInFile = "0"; 
            SharedUI.HideSpeaker(this);
            LoadStoryFile();
        }
    }

    #endregion




    #region Advance Story

    /// <summary>
    /// Does nothing outside the scene named "Game". FindObjectOfType returns the first TextTyper it
    /// finds, and only that one is checked. Each call handles a single step, so one click either
    /// completes typing, shows one segment, or reads one tag.
    /// </summary>
    public void AdvanceStory()
    {
        if (SceneManager.GetActiveScene().name != "Game")
            return;

        if (debug)
            DebugUtils.LogGreen("[AdvanceStory] at " + Time.time, DebugSettings.VerboseDebugging);



        TextTyper typeWriter = UnityEngine.Object.FindObjectOfType<TextTyper>();
        if (null != typeWriter && !typeWriter.IsComplete)
        {
            AdvanceStoryFinishTyping(typeWriter);
        }
        else if (_dialogueQueue != null && _dialogueQueue.Count > 0)
        {
            AdvanceStoryShowQueuedDialogue();
        }
        else
        {
            AdvanceStoryGetNextTag();
        }
    }


    void AdvanceStoryShowQueuedDialogue()
    {
        if (debug) DebugUtils.LogGreen("AdvanceStory - Showing next queued dialogue", DebugSettings.VerboseDebugging);

        if (_dialogueQueue != null)
        {
            ActiveDisplay.DisplayDialogue(_dialogueQueue[0]);
            _dialogueQueue.RemoveAt(0);
        }

        // In skip-conversations mode with clicks allowed, the next advance is scheduled after a
        // fixed delay instead of waiting for a click. Stamping _lastClickAt makes a real click at
        // the same moment fall inside the debounce window.
        if (DebugSettings.SkipConversations && allowClickToAdvance)
        {
            _lastClickAt = Time.time;
            LeanTween.delayedCall(Configuration.SECONDS_TO_DELAY_ADVANCE_ON_SKIP_MODE, AdvanceStory);
        }
    }


    void AdvanceStoryFinishTyping(TextTyper in_typer)
    {
        if (debug) DebugUtils.LogGreen("AdvanceStory - Quick completing text typer: " + in_typer + " child of " + in_typer.transform.parent, DebugSettings.VerboseDebugging);

        // Completes the current segment's text only. The queue and the tag cursor are untouched
        // until the next advance.
        in_typer.JumpToEnd();

        if (DebugSettings.SkipConversations && allowClickToAdvance)
        {
            _lastClickAt = Time.time;
            LeanTween.delayedCall(Configuration.SECONDS_TO_DELAY_ADVANCE_ON_SKIP_MODE, AdvanceStory);
        }
    }


    /// <summary>
    /// When the node has no more children, GetNextTag returns null and nothing else happens, so the
    /// story waits until GoTo or AdvanceStory is called from elsewhere.
    /// </summary>
    void AdvanceStoryGetNextTag()
    {
        if (debug) DebugUtils.LogGreen("AdvanceStory - getting next tag from xml parser", DebugSettings.VerboseDebugging);

        XmlNode node = _parser.GetNextTag();

        if (node != null)
        {
            AdvanceStorySaveNewPosition(node);

            // Nodes without a handler, such as an XML comment whose Name is "#comment", are
            // skipped by advancing again right away.
            if (storyCommands.ContainsKey(node.Name))
                AdvanceStoryInvokeCommand(node);
            else
                AdvanceStoryRecurse();
        }
    }


    /// <summary>
    /// Only nodes carrying an id attribute update the saved position, so a save restores to the
    /// last id that was read.
    /// </summary>
    void AdvanceStorySaveNewPosition(XmlNode in_node)
    {
        if (in_node.Attributes != null && in_node.Attributes.GetNamedItem("id") != null)
        {
            SaveFile.PositionInFile = in_node.Attributes.GetNamedItem("id").Value;
            if (debug) DebugUtils.LogGreen("AdvanceStory(b) - saving new story position: " + SaveFile.PositionInFile, DebugSettings.VerboseDebugging);
        }
    }


    void AdvanceStoryInvokeCommand(XmlNode in_node)
    {
        // The click flag is set before the handler runs, so any value the handler assigns to
        // allowClickToAdvance is the one that remains.
        allowClickToAdvance = allowClickToAdvanceWithStoryCommand[in_node.Name];
        if (debug) DebugUtils.LogGreen("AdvanceStory(c) - allowClickToAdvance:" + allowClickToAdvance, DebugSettings.VerboseDebugging);

        if (storyCommands[in_node.Name] != null)
        {
            if (debug) DebugUtils.LogGreen("AdvanceStory(c) - Parsing story node: " + in_node.Name, DebugSettings.VerboseDebugging || XMLStoryParser.debug);
            storyCommands[in_node.Name].Invoke(in_node);
        }
    }

    
    /// <summary>
    /// Each skipped node adds a stack frame, so a run of unhandled nodes recurses once per node.
    /// </summary>
    void AdvanceStoryRecurse()
    {
        if (debug) DebugUtils.LogGreen("AdvanceStory(d) - advancing story", DebugSettings.VerboseDebugging);
        AdvanceStory();
    }


    #endregion




    #region Setting Dialogue

    /// <summary>
    /// The phone display is never hidden here, only the other dialogue displays.
    /// </summary>
    public void HideDialogue()
    {
        if (debug) DebugUtils.LogGreen("Hiding dialogue box", DebugSettings.VerboseDebugging);

        if (null != ActiveDisplay && ActiveDisplay != phoneDisplay )
            ActiveDisplay.gameObject.SetActive(false);
    }



    /// <summary>
    /// The steps run in a fixed order. The old prompt is sent back first, so a new one can be
    /// captured from the display that is still active. The speaker check compares against that old
    /// display, and only then is the new display selected. The segments are not shown here; the
    /// next AdvanceStory shows the first one. Example: a "choice" after an "other" line keeps the
    /// other display as the prompt and raises it, while the player display holds the choice.
    /// </summary>
    public void SetDialogueSegments(System.Collections.Generic.List<string> in_dialogue, string in_displayCategory, bool in_extraSpaceNeeded = false)
    {
        _dialogueQueue = in_dialogue;

        HidePromptWhenNeeded();
        SetPromptAndClearOldDisplay(in_displayCategory);
        HideSpeakerWhenSwitchingFromThoughtToPhone(in_displayCategory);
        SelectCurrentActiveDisplay(in_displayCategory);

        AccommodatePlayerChoices(in_extraSpaceNeeded);

        ActiveDisplay.gameObject.SetActive(true);

        ShowPromptWhenNeeded(in_extraSpaceNeeded);
    }


    /// <summary>
    /// Clears the typed text and hides both the active display and any raised prompt display.
    /// </summary>
    public void ClearOldDialogueDisplay()
    {
        if (null != ActiveDisplay)
        {
            ActiveDisplay.typer.Clear();
            ActiveDisplay.gameObject.SetActive(false);
        }

        if (null != _promptDisplay)
        {
            _promptDisplay.typer.Clear();
            _promptDisplay.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Must run before SelectCurrentActiveDisplay, because it checks the display that was active
    /// before the switch.
    /// </summary>
    void HideSpeakerWhenSwitchingFromThoughtToPhone(string in_displayCategory)
    {
        if (ActiveDisplay == thoughtDisplay && in_displayCategory == "phone")
            SharedUI.HideSpeaker(this);
    }


    /// <summary>
    /// "player" and "choice" share the player display. Any other category leaves the current
    /// display selected.
    /// </summary>
    void SelectCurrentActiveDisplay(string in_displayCategory)
    {
        switch (in_displayCategory)
        {
            case "thought": ActiveDisplay = thoughtDisplay; break;
            case "player":
            case "choice":  ActiveDisplay = playerDisplay; break;
            case "other" :  ActiveDisplay = otherDisplay; break;
            case "phone" :  ActiveDisplay = phoneDisplay; break;
        }
    }


    /// <summary>
    /// In normal mode, and in phone mode for anything but a thought, the old display is either kept
    /// as the prompt or cleared. It is kept when a choice follows a non-player line; a choice after
    /// a player line clears it, so no prompt is raised. In phone mode a thought leaves the phone
    /// display up untouched.
    /// </summary>
    void SetPromptAndClearOldDisplay(string in_displayCategory)
    {
        if (null != ActiveDisplay)
        {
            if (SaveFile.DisplayMode == "normal" || (SaveFile.DisplayMode == "phone" && in_displayCategory != "thought"))
            {
                if (in_displayCategory == "choice" && ActiveDisplay != playerDisplay)
                {
                    _promptDisplay = ActiveDisplay;
                    _promptDisplayOrigin = _promptDisplay.gameObject.transform.localPosition;
                }
                else
                {
                    ClearOldDialogueDisplay();
                }
            }
        }
    }


    /// <summary>
    /// Raises the captured prompt to promptDestination. When extra space is needed, the alternate
    /// prompt font size is applied before the move.
    /// </summary>
    void ShowPromptWhenNeeded(bool in_extraSpaceNeeded)
    {
        if (null != _promptDisplay)
        {
            if (in_extraSpaceNeeded)
            {
                _promptDisplay.display.fontSize                 = promptFontSizeForMoreThanThreeChoiceOptions;
                _promptDisplay.display.resizeTextMaxSize        = promptFontSizeForMoreThanThreeChoiceOptions;
            }

            LeanTween.moveLocalY(_promptDisplay.gameObject, promptDestination, secondsToTransitionPrompt).setEase(LeanTweenType.easeInOutCubic);
        }
    }


    /// <summary>
    /// Restores the standard font and tweens the prompt back to its origin. After the same
    /// transition time it hides the prompt, unless that display has become active again in the
    /// meantime. The local copy lets the delayed callback refer to this display after
    /// _promptDisplay is cleared or replaced.
    /// </summary>
    void HidePromptWhenNeeded()
    {
        if (null != _promptDisplay)
        {
            DialogueDisplay _display                  = _promptDisplay;
            _display.display.fontSize                 = promptFontSizeStandard;
            _display.display.resizeTextMaxSize        = promptFontSizeStandard;

            LeanTween.moveLocalY(_display.gameObject, _promptDisplayOrigin.y, secondsToTransitionPrompt)
                .setEase(LeanTweenType.easeInOutCubic);

            LeanTween.delayedCall(_display.gameObject, secondsToTransitionPrompt,
                ()=>
                {
                    if (_display != ActiveDisplay)
                    {
                        _display.typer.Clear();
                        _display.gameObject.SetActive(false);
                    }
                });

            _promptDisplay = null;
        }
    }


    /// <summary>
    /// With extra space, the active display's position is recorded, the display is raised to
    /// activeDisplayExtraY, and the speaker label moves to its extra-space spot. Otherwise, a
    /// display sitting above its recorded origin is lowered back. The zero check prevents a move
    /// before any origin has been recorded.
    /// </summary>
    void AccommodatePlayerChoices(bool in_extraSpaceNeeded)
    {
        if (in_extraSpaceNeeded)
        {
            _activeDisplayOrigin                                = ActiveDisplay.gameObject.transform.localPosition;
            speakerNameBackground .rectTransform.anchoredPosition = SharedUI.LABEL_POSITION_PLAYER_EXTRA_SPACE;
            LeanTween.moveLocalY(ActiveDisplay.gameObject, activeDisplayExtraY, secondsToTransitionPrompt).setEase(LeanTweenType.easeInOutCubic);
        }
        else if (ActiveDisplay.GetComponent<RectTransform>().anchoredPosition.y > _activeDisplayOrigin.y && _activeDisplayOrigin != Vector3.zero)
        {
            LeanTween.moveLocalY(ActiveDisplay.gameObject, _activeDisplayOrigin.y, secondsToTransitionPrompt).setEase(LeanTweenType.easeInOutCubic);
        }
    }
    #endregion







    #region Story parsing

    /// <summary>
    /// Dictionary.Add throws on a repeated tag, which is why InitParser clears both tables first.
    /// </summary>
    void AddParserCommand(string in_tag, Action<XmlNode> in_parser, bool in_allowClickToAdvanceWithCommand)
    {
        storyCommands                               .Add(in_tag, in_parser);
        allowClickToAdvanceWithStoryCommand         .Add(in_tag, in_allowClickToAdvanceWithCommand);
    }

    
    #endregion






    #region Input & Updates

    /// <summary>
    /// A click counts only if all of these hold: it is a left-button press, no phone text is
    /// pending, the debug tool is closed, enough time has passed since the last advance, and the
    /// selected UI object is not named "home" in any letter case. Normal mode then also needs the
    /// current tag's click flag, while phone mode advances only while the thought display is
    /// active.
    /// </summary>
    void Update()
    {
        bool inputIgnoredBecausePhoneHasPendingText     = PhoneHasPendingText;
        bool inputIgnoredBecauseDebugToolIsActive       = DebugSettings.debugToolActive;
        // For example, if the gap were 0.3 s, a click at 10.2 s after an advance at 10.0 s would
        // be ignored.
        bool inputIgnoredBecauseDuplicateSignal         = Time.time - _lastClickAt <= Configuration.SECONDS_BETWEEN_TAPS_CLICKS;

        bool inputIgnored = 
            inputIgnoredBecausePhoneHasPendingText || 
            inputIgnoredBecauseDebugToolIsActive || 
            !Input.GetMouseButtonDown(0) ||
            inputIgnoredBecauseDuplicateSignal ||
            (null != UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject 
             && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name.ToLower() == "home");

        if (inputIgnored)
            return;

        bool inputNormal    = SaveFile.DisplayMode == "normal" && allowClickToAdvance;
        bool inputPhone     = SaveFile.DisplayMode == "phone" && ActiveDisplay == thoughtDisplay;

        if (inputNormal || inputPhone)
        {
            if (debug) DebugUtils.LogGreen("User click to advance [" + SaveFile.DisplayMode + "] at: " + Time.time, DebugSettings.VerboseDebugging);
            _lastClickAt = Time.time;
            AdvanceStory();
        }
    }
    #endregion
}
