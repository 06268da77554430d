// Builder of the Game scene (the story player, its phone, its choices and the debug tool) and of
// the prefabs the story and the debug tool load.
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    public static GameObject Build()
    {
        GameObject canvas = Ui.Canvas();
        Transform t = canvas.transform;
        RawImage background = Ui.Image("Background", t);
        RawImage fader = Ui.Image("Background Fader", t);
        GameObject holder = Ui.Node("Background Character Holder", t);
        RawImage speakerBackground = Ui.Image("Speaker Background", t);
        RawImage speaker = Ui.Image("Speaker", t);
        RawImage speakerNameBackground = Ui.Image("Speaker Name Background", t);
        Text speakerName = Ui.Label("Speaker Name", t);
        // The displays, the choices and the phone come before "Game", so their Start runs before
        // GameController.Start hides them and starts the story.
        DialogueDisplay player = Display<DialogueDisplay>("Player Display", t);
        DialogueDisplay other = Display<DialogueDisplay>("Other Display", t);
        DialogueDisplay thought = Display<DialogueDisplay>("Thought Display", t);
        UserChoiceDisplay choices = Choices("Choices", t, true);

        PhoneDisplay phone = Display<PhoneDisplay>("Phone", t);
        // The phone's typer, added by Display, is also the typer it starts with as its current
        // one.
        phone.currentTextTyper = phone.typer;
        // Messages, status, Send and the phone's choices are children of the phone node, so they
        // share its active state.
        phone.messageHolder = Ui.Node("Messages", phone.transform);
        phone.status = Ui.Label("Phone Status", phone.transform);
        // Pressing Send calls the phone's own SendMessageButton.
        phone.sendButton = Ui.Button("Send", phone.transform, phone.SendMessageButton);
        // The phone's choices keep creation order, Choice 1 first, unlike the main choices, which
        // are built bottom up.
        phone.choiceDisplay = Choices("Phone Choices", phone.transform, false);
        phone.messageDisplaySpeed = 0.5f;
        // Text bubbles and image bubbles get separate heights.
        phone.textMessageHeight = 100;
        phone.imageMessageHeight = 300;

        GameObject root = Ui.Node("Game", t);
        // The controller, the story parser and the in-game menu share one node, made after all the
        // displays.
        GameController game = root.AddComponent<GameController>();
        root.AddComponent<XMLStoryParser>();
        GameMenu menu = root.AddComponent<GameMenu>();
        // Prompt layout and timing values; the field named for more than three choice options gets
        // 24 against the standard 30.
        game.promptDestination = 250f;
        game.activeDisplayExtraY = 120f;
        game.promptFontSizeStandard = 30;
        game.promptFontSizeForMoreThanThreeChoiceOptions = 24;
        game.secondsToTransitionPrompt = 0.3f;
        // The controller gets direct references to every part built above, the phone included.
        game.speakerName = speakerName;
        game.background = background;
        game.backgroundFader = fader;
        game.backgroundCharacterHolder = holder;
        game.speakerBackground = speakerBackground;
        game.speakerNameBackground = speakerNameBackground;
        game.speaker = speaker;
        game.choiceDisplay = choices;
        game.playerDisplay = player;
        game.otherDisplay = other;
        game.thoughtDisplay = thought;
        game.phoneDisplay = phone;
        // GameMenu is given the controller that sits on its own node.
        menu.game = game;

        Ui.Button("Options", t, menu.GoToOptions);
        Ui.Button("Home", t, menu.GoToMainMenu);
        // Declared before the Debug button so its click handler can capture the variable; the
        // handler reads it only when clicked, by which time DebugTool below has filled it in.
        DebugTool tool = null;
        Ui.Button("Debug", t, () =>
        {
            // Opening only from the inactive state, and activating before the toggle, pairs each
            // ToggleDebugToolActive here with the one Close Debug makes before it deactivates; a
            // second Debug press while the tool is open does nothing.
            if (!tool.gameObject.activeSelf)
            {
                tool.gameObject.SetActive(true);
                tool.ToggleDebugToolActive();
            }
        });
        // Built after the Debug button, so the tool comes later among the canvas's children.
        tool = DebugTool(t);
        game.debugTool = tool;
        // The controller gets the DebugTool component, the menu only its GameObject.
        menu.debugTool = tool.gameObject;
        return canvas;
    }

    /// <summary>A dialogue display: its Text and TextTyper on the same object.</summary>
    static T Display<T>(string in_name, Transform in_parent) where T : DialogueDisplay
    {
        GameObject node = Ui.Node(in_name, in_parent);
        Text text = node.AddComponent<Text>();
        T display = node.AddComponent<T>();
        display.display = text;
        // The typer sits on the same node as the Text it shows, beside the display component.
        display.typer = node.AddComponent<TextTyper>();
        return display;
    }

    /// <summary>
    /// A choice display: a panel of five toggles and a Select button. The main one lays its
    /// toggles out bottom up (Choice 1 lowest), as the parser fills them in reverse.
    /// </summary>
    static UserChoiceDisplay Choices(string in_name, Transform in_parent, bool in_bottomUp)
    {
        UserChoiceDisplay choices = Ui.Add<UserChoiceDisplay>(in_name, in_parent);
        // Both arrays hold five entries, one per toggle, indexed the same way as each toggle's
        // choiceIndex.
        choices.choiceNodes = new string[5];
        choices.delayBetweenAnimations = 0.05f;
        choices.display = Ui.Node("Choice Panel", choices.transform);
        Transform panel = choices.display.transform;
        choices.choiceToggles = new GameObject[5];
        Toggle[] toggles = new Toggle[5];
        for (int i = 0; i < 5; i++)
        {
            toggles[i] = Ui.Toggle("Choice " + (i + 1), panel);
            // With in_bottomUp each new toggle moves to index 0: after Choice 1 and Choice 2 the
            // order is 2, 1, and after the loop it is 5, 4, 3, 2, 1, so Choice 1 is last;
            // otherwise index i keeps creation order.
            toggles[i].transform.SetSiblingIndex(in_bottomUp ? 0 : i);
            // Each toggle's selector points back to the display and carries its index i, from 0 to
            // 4.
            UserChoiceSelect select = toggles[i].gameObject.AddComponent<UserChoiceSelect>();
            select.userChoiceDisplay = choices;
            select.choiceIndex = i;
            select.delayBetweenFadeOutAnimation = 0.05f;
            // Every toggle gets a text label and an emoji child whose RawImage becomes the icon's
            // emojiImage.
            Ui.Label("Label", toggles[i].transform);
            EmojiIcon emoji = Ui.Add<EmojiIcon>("Emoji", toggles[i].transform);
            emoji.emojiImage = emoji.gameObject.AddComponent<RawImage>();
            choices.choiceToggles[i] = toggles[i].gameObject;
        }
        // The five toggles are grouped only once all of them exist.
        Ui.Group(toggles);
        // Made after the toggles, so the sibling moves in the loop never apply to it.
        choices.selectButton = Ui.Button("Select", panel);
        // The confirm handler is added to the Select button's object and pointed at the same
        // display.
        UserChoiceSelectButton confirm = choices.selectButton.gameObject.AddComponent<UserChoiceSelectButton>();
        confirm.userChoiceDisplay = choices;
        confirm.delayBetweenFadeOutAnimation = 0.05f;
        return choices;
    }

    /// <summary>The debug tool, hidden until the Debug button opens it.</summary>
    static DebugTool DebugTool(Transform in_parent)
    {
        DebugTool tool = Ui.Add<DebugTool>("Debug Tool", in_parent);
        Transform t = tool.transform;
        // The warning panel and, further down, the variable editor start inactive (third argument
        // false); the overlay starts active.
        tool.debugWarningPanel = Ui.Node("Debug Warning", t, false);
        tool.debugWarningPanel.AddComponent<Image>();
        Ui.Label("Warning", tool.debugWarningPanel.transform, "DEBUG TOOL OPEN: taps do not advance the story");
        tool.debugOverlayPanel = Ui.Node("Debug Overlay", t);
        tool.debugOverlayPanel.AddComponent<Image>();
        Transform o = tool.debugOverlayPanel.transform;
        // A status label, then a scroll view whose content node carries PopulateDebugVarFields.
        tool.variableDebugDisplay = Ui.Label("Debug Status", o);

        tool.variableDebugScrollView = Ui.Node("Variables View", o);
        tool.variableDebugScrollView.AddComponent<ScrollRect>();
        tool.variableDebugContent = Ui.Node("Variables", tool.variableDebugScrollView.transform);
        tool.variableDebugContent.AddComponent<PopulateDebugVarFields>();

        tool.variableDebugEditor = Ui.Node("Variable Editor", o, false);
        Transform e = tool.variableDebugEditor.transform;
        DebugAssignValue assign = tool.variableDebugEditor.AddComponent<DebugAssignValue>();
        tool.variableDebugEditorName = Ui.Label("Variable Name", e);
        tool.variableDebugEditorOldValue = Ui.Label("Old Value", e);
        tool.variableDebugEditorNewValue = Ui.Input("New Value", e);
        // DebugAssignValue reads the name label and the input field's text component, not
        // InputField.text.
        assign.variableName = tool.variableDebugEditorName;
        assign.variableValue = tool.variableDebugEditorNewValue.textComponent;
        // Assign and Cancel Edit call straight into the editor's DebugAssignValue.
        Ui.Button("Assign", e, assign.AssignGivenValue);
        Ui.Button("Cancel Edit", e, assign.CloseEditor);

        Ui.Add<PopulateDebugScriptButtons>("Scripts", o);
        // These buttons are made without a handler because their component does not exist yet; it
        // is added to the button's object and then hooked to its onClick.
        DebugExportScripts export = Ui.Button("Export Scripts", o).gameObject.AddComponent<DebugExportScripts>();
        export.GetComponent<Button>().onClick.AddListener(export.ExportScripts);
        StringExtractor strings = Ui.Button("Extract Strings", o).gameObject.AddComponent<StringExtractor>();
        // Each extractor gets a dropdown built with episode1.
        strings.chapterSelector = Ui.Dropdown("Chapter", o, "episode1");
        strings.GetComponent<Button>().onClick.AddListener(strings.ExtractStringsFromChapter);
        VariableExtractor variables = Ui.Button("Extract Variables", o).gameObject.AddComponent<VariableExtractor>();
        variables.episodeSelector = Ui.Dropdown("Episode", o, "episode1");
        variables.GetComponent<Button>().onClick.AddListener(variables.ExtractVariablesFromEpisode);

        // Each of these buttons calls one DebugTool method directly.
        Ui.Button("Clear Saves", o, tool.ClearSaves);
        Ui.Button("Clear Settings", o, tool.ClearSettings);
        Ui.Button("Disable Saving", o, tool.ToggleDisableSaving);
        Ui.Button("Load From Start", o, tool.ToggleLoadStoryFromStart);
        Ui.Button("Verbose", o, tool.ToggleVerboseMode);
        Ui.Button("Skip Conversations", o, tool.ToggleSkipConversations);
        Ui.Button("Skip Until Choice", o, tool.ToggleSkipConversationsUntilChoice);
        Ui.Button("Skip Until If", o, tool.ToggleSkipConversationsUntilIf);
        Ui.Button("Skip Until Set", o, tool.ToggleSkipConversationsUntilSet);
        Ui.Button("Skip Until Phone", o, tool.ToggleSkipConversationsUntilPhone);
        Ui.Button("Skip Until New File", o, tool.ToggleSkipConversationsUntilNewFile);
        // The reverse of the Debug button: toggle first, then deactivate, so the tool is inactive
        // again for the next open.
        Ui.Button("Close Debug", o, () =>
        {
            tool.ToggleDebugToolActive();
            tool.gameObject.SetActive(false);
        });
        return tool;
    }
}

/// <summary>
/// Prefab builders for the story and the debug tool; each returns a new root object with no parent.
/// </summary>
public static class GamePrefabs
{
    /// <summary>A text bubble: the sender's picture and the message text.</summary>
    public static GameObject PhoneMessage(string in_name)
    {
        // With a null parent the bubble is a root object until whatever loads it places it.
        PhoneMessage message = Ui.Add<PhoneMessage>(in_name, null);
        message.senderImage = Ui.Image("Sender", message.transform);
        // The message text is not kept in any field; it is reachable only as the child named
        // Message Text.
        Ui.Label("Message Text", message.transform);
        return message.gameObject;
    }

    /// <summary>A photo bubble: its only RawImage is the photo, which PhoneDisplay finds as the first.</summary>
    public static GameObject PhoneImage(string in_name)
    {
        PhoneMessage message = Ui.Add<PhoneMessage>(in_name, null);
        Ui.Image("Photo", message.transform);
        return message.gameObject;
    }

    public static GameObject RawImagePrefab()
    {
        return Ui.Image("RawImagePrefab", null).gameObject;
    }

    /// <summary>A variable row: an Edit Variable button showing the name and value.</summary>
    public static GameObject DebugVarField()
    {
        // The row root carries an Image; its Edit Variable button holds the DebugVarsInputField
        // and the Name and Value labels, and clicking it calls EditGivenVariable.
        GameObject row = Ui.Add<Image>("Debug Var Field", null).gameObject;
        Button edit = Ui.Button("Edit Variable", row.transform);
        DebugVarsInputField field = edit.gameObject.AddComponent<DebugVarsInputField>();
        field.variableName = Ui.Label("Name", edit.transform);
        field.variableValue = Ui.Label("Value", edit.transform);
        edit.onClick.AddListener(field.EditGivenVariable);
        return row;
    }

    public static GameObject DebugScriptsButton()
    {
        Button button = Ui.Button("Debug Scripts Button", null);
        // The click handler belongs to the component added just before, so the button's onClick
        // runs LoadGivenScript.
        DebugScriptButton script = button.gameObject.AddComponent<DebugScriptButton>();
        button.onClick.AddListener(script.LoadGivenScript);
        Ui.Label("Label", button.transform);
        return button.gameObject;
    }

    public static GameObject ScrollViewSpacer()
    {
        // An image object with no children.
        return Ui.Add<Image>("Scroll View Spacer", null).gameObject;
    }
}
