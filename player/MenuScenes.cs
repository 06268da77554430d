// Builders of the menu scenes and the menu prefabs (AppGlobal, AlertBox, OptionBox). Each scene
// controller is made first under the canvas, so its Awake creates AppGlobal before the other
// components wake.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Every builder starts with Ui.Canvas and, except the OBB downloader, creates its SceneBase
/// controller through Controller before anything else.
/// </summary>
public static class MenuScenes
{
    /// <summary>The scene's controller, first under the canvas, with its hidden debug tool.</summary>
    static T Controller<T>(string in_name, Transform in_canvas) where T : SceneBase
    {
        T controller = Ui.Add<T>(in_name, in_canvas);
        // Each controller's debugTool is a plain node beside it, active, with no components added
        // here.
        controller.debugTool = Ui.Node("Debug Tool", in_canvas);
        return controller;
    }

    /// <summary>A toggle listener that calls in_action when the toggle turns on.</summary>
    static UnityAction<bool> WhenOn(UnityAction in_action)
    {
        // Off events are dropped, so only the transition to on calls in_action.
        return on =>
        {
            if (on)
            {
                in_action();
            }
        };
    }

    static GameObject Panel(string in_name, Transform in_parent, string in_text, bool in_active = true)
    {
        // in_active defaults to true; the label child is named after the panel with " Text"
        // appended, for example Fonts Menu Text.
        GameObject panel = Ui.Node(in_name, in_parent, in_active);
        Ui.Label(in_name + " Text", panel.transform, in_text);
        return panel;
    }

    public static GameObject BuildMainMenu()
    {
        GameObject canvas = Ui.Canvas();
        Transform c = canvas.transform;
        MainMenu menu = Controller<MainMenu>("Main Menu", c);
        menu.continueButton = Ui.Button("Continue", c, menu.GoToGame);
        // New Game also plays the clip loaded from Resources at audio/click.
        Ui.Button("New Game", c, menu.GoToCharacter).gameObject.AddComponent<PlaySFXOnClick>().sfx = Resources.Load<AudioClip>("audio/click");
        // Load Game carries DisableOnNoActiveSave on its own object.
        Ui.Button("Load Game", c, menu.GoToSaveSlots).gameObject.AddComponent<DisableOnNoActiveSave>();
        Ui.Button("Episodes", c, menu.GoToEpisodes);
        Ui.Button("Options", c, menu.GoToOptions);
        Ui.Button("English", c, menu.SetLanguageToEnglish);
        Ui.Button("Chinese", c, menu.SetLanguageToChinese);
        Ui.Button("Test Scripts", c, menu.GoToTestScripts);
        // Quit lives only under Steam Menu Items and Watch Video only under Standard Menu Items;
        // both groups sit under the component that holds references to them.
        ActivateQuitButtonForSteam items = Ui.Add<ActivateQuitButtonForSteam>("Menu Items", c);
        items.steamMenuItems = Ui.Node("Steam Menu Items", items.transform);
        menu.quit = Ui.Button("Quit", items.steamMenuItems.transform, menu.QuitApp);
        items.standardMenuItems = Ui.Node("Standard Menu Items", items.transform);
        Ui.Button("Watch Video", items.standardMenuItems.transform, menu.WatchVideo);
        return canvas;
    }

    public static GameObject BuildCharacter()
    {
        GameObject canvas = Ui.Canvas();
        Transform c = canvas.transform;
        CharacterMenu menu = Controller<CharacterMenu>("Character Menu", c);
        menu.lookFemaleToggle = Ui.Toggle("Look Female", c, WhenOn(menu.SelectFemale));
        menu.lookMaleToggle = Ui.Toggle("Look Male", c, WhenOn(menu.SelectMale));
        // Look Female starts on, set before the two toggles are grouped; the pronoun toggles get
        // no starting value here.
        menu.lookFemaleToggle.isOn = true;
        Ui.Group(menu.lookFemaleToggle, menu.lookMaleToggle);
        menu.goBySheToggle = Ui.Toggle("Go By She", c, WhenOn(menu.SelectShe));
        menu.goByHeToggle = Ui.Toggle("Go By He", c, WhenOn(menu.SelectHe));
        menu.goByTheyToggle = Ui.Toggle("Go By They", c, WhenOn(menu.SelectThey));
        Ui.Group(menu.goBySheToggle, menu.goByHeToggle, menu.goByTheyToggle);
        menu.nameEntry = Ui.Input("Name Entry", c);
        // The submitted string is dropped; EnterName is called with no argument.
        menu.nameEntry.onEndEdit.AddListener(text => menu.EnterName());
        menu.previewText = Ui.Label("Preview Text", c);
        // The preview line is kept in raw form, still holding its <herhimthem/> tag.
        menu.previewDialogueText = "Say hi to <herhimthem/>!";
        Ui.Button("Next", c, menu.GoToSelectSlots);
        Ui.Button("Back", c, menu.GoToMainMenu);
        return canvas;
    }

    /// <summary>A slot row's four lines, named after the row ("Slot 1 Time", ...).</summary>
    static SaveSlotsMetadataUpdate Row(GameObject in_row, int in_followSlot)
    {
        // followSlot is the slot the row follows: 0 to 2 for the numbered slots, -1 for the
        // autosave row.
        SaveSlotsMetadataUpdate row = in_row.AddComponent<SaveSlotsMetadataUpdate>();
        row.followSlot = in_followSlot;
        // Labels are named from the row, so row Slot 2 gets Slot 2 Time, Slot 2 Name, Slot 2
        // Episode and Slot 2 Partner.
        row.timeLine = Ui.Label(in_row.name + " Time", in_row.transform);
        row.nameLine = Ui.Label(in_row.name + " Name", in_row.transform);
        row.episodeLine = Ui.Label(in_row.name + " Episode", in_row.transform);
        row.partnerLine = Ui.Label(in_row.name + " Partner", in_row.transform);
        return row;
    }

    /// <summary>The shared part of both slot scenes; in_select for SelectSaveSlot.</summary>
    static GameObject SlotScene(bool in_select)
    {
        GameObject canvas = Ui.Canvas();
        Transform c = canvas.transform;
        SaveSlotsMenu menu = Controller<SaveSlotsMenu>("Save Slots Menu", c);
        SaveSlotsUI ui = Ui.Add<SaveSlotsUI>("Save Slots UI", c);
        ui.slotsMenu = menu;
        ui.currentSlotUI = Ui.Add<CurrentSlotUI>("Current Slot", c);
        // CurrentSlotUI exists in both scenes but is enabled only in the SaveSlots one.
        ui.currentSlotUI.enabled = !in_select;
        ui.currentSlotUI.slotIndicators = new GameObject[3];
        // Three rows when selecting; four in SaveSlots, where index 3 is the autosave row added
        // after the loop.
        ui.slotsMetadata = new SaveSlotsMetadataUpdate[in_select ? 3 : 4];
        for (int i = 0; i < 3; i++)
        {
            // Copied on each pass: a for loop has a single i, so handlers capturing it would all
            // see 3 once the loop ends.
            int slot = i;
            string n = (i + 1).ToString();
            // In the select scene the whole row is a button that selects its slot; in SaveSlots it
            // is a plain node that gets Save, Load and Erase buttons below.
            GameObject row = in_select ? Ui.Button("Slot " + n, c, () => ui.SelectUserSave(slot)).gameObject : Ui.Node("Slot " + n, c);
            ui.slotsMetadata[i] = Row(row, i);
            // The current-slot marker is created in both scenes but starts active only in
            // SaveSlots.
            ui.currentSlotUI.slotIndicators[i] = Ui.Node("Current " + n, row.transform, !in_select);
            Ui.Label("Current " + n + " Mark", ui.currentSlotUI.slotIndicators[i].transform, "◀ current");
            if (!in_select)
            {
                Ui.Button("Save " + n, row.transform, () => ui.SaveUserSave(slot));
                Ui.Button("Load " + n, row.transform, () => ui.LoadUserSave(slot));
                Ui.Button("Erase " + n, row.transform, () => ui.EraseUserSave(slot));
            }
        }
        if (in_select)
        {
            // Only the select scene has Next, which goes to the game.
            ui.nextButton = Ui.Button("Next", c, menu.GoToGame);
        }
        else
        {
            // The autosave row follows slot -1 and has only a Load button, no Save or Erase.
            ui.slotsMetadata[3] = Row(Ui.Node("Autosave", c), -1);
            Ui.Button("Load Autosave", ui.slotsMetadata[3].transform, ui.LoadAutoSave);
        }
        // Back is shared by both scenes.
        Ui.Button("Back", c, menu.GoBack);
        return canvas;
    }

    public static GameObject BuildSelectSaveSlot()
    {
        return SlotScene(true);
    }

    public static GameObject BuildSaveSlots()
    {
        return SlotScene(false);
    }

    public static GameObject BuildOptions()
    {
        GameObject canvas = Ui.Canvas();
        Transform c = canvas.transform;
        OptionsMenu menu = Controller<OptionsMenu>("Options Menu", c);
        Ui.Button("Mute", c, menu.ToggleMute);
        Ui.Button("Restart Episode", c, menu.RaiseWarning);
        Ui.Button("Save Slots", c, menu.GoToSaveSlots);
        Ui.Button("Episodes", c, menu.GoToEpisodes);
        Ui.Button("Main Menu", c, menu.GoToMainMenu);
        Ui.Button("Back", c, menu.GoToGame);
        // Button index and menu index match, 0 for Credits and 1 for Fonts, since each button
        // passes its own index to SelectTab.
        SwapTabs tabs = Ui.Add<SwapTabs>("Tabs", c);
        tabs.tabButtons = new[]
        {
            Ui.Button("Credits", tabs.transform, () => tabs.SelectTab(0)),
            Ui.Button("Fonts", tabs.transform, () => tabs.SelectTab(1)),
        };
        GameObject credits = Ui.Node("Credits Menu", c);
        // Credits starts active and Fonts inactive, so the Credits tab is what shows first.
        tabs.tabMenus = new[] { credits, Panel("Fonts Menu", c, "Fonts: Open Sans, Noto Emoji", false) };
        ScrollRect scroll = Ui.Add<ScrollRect>("Credits Scroll", credits.transform);
        // The credits label sits inside the scroll rect that AutoScroller is given.
        Ui.Label("Credits Text", scroll.transform,
            "Credits\nWriting and design: the story team\nArt: the art team\nMusic: the sound team\nThank you for playing!");
        AutoScroller scroller = scroll.gameObject.AddComponent<AutoScroller>();
        scroller.creditScrollRect = scroll;
        // AutoScroller gets start 1 and end 0, a 10 second scroll time and 30 frames per second; 0
        // to 1 is the scale a ScrollRect uses for normalized positions.
        scroller.startScrollPosition = 1f;
        scroller.finalScrollPosition = 0f;
        scroller.framesPerSecond = 30f;
        scroller.scrollTime = 10f;
        return canvas;
    }

    static void ShowOnly(GameObject in_shown, GameObject in_hidden)
    {
        // Shows one panel and hides the other; the two list buttons call it in opposite orders.
        in_shown.SetActive(true);
        in_hidden.SetActive(false);
    }

    public static GameObject BuildEpisodes()
    {
        GameObject canvas = Ui.Canvas();
        Transform c = canvas.transform;
        EpisodesMenu menu = Controller<EpisodesMenu>("Episodes Menu", c);
        menu.previewBackground = Ui.Image("Preview Background", c);
        menu.previewDescription = Ui.Label("Preview Description", c);
        // lockImage and lockText are stored as GameObjects, not as components.
        menu.lockImage = Ui.Add<Image>("Lock Image", c).gameObject;
        menu.lockText = Ui.Label("Lock Text", c, "Finish the prior episode to unlock this one.").gameObject;
        menu.playEpisode = Ui.Button("Play", c, menu.Play);
        menu.buyEpisode = Ui.Button("Buy", c, menu.BuyEpisode);
        menu.restorePurchasesButton = Ui.Button("Restore", c, menu.RestorePurchases);
        menu.saleButton = Ui.Button("Sale", c, menu.BuyEpisodeWithDiscount).gameObject;
        menu.buyBundleButton = Ui.Button("Bundle", c, menu.BuyBundle).gameObject;
        Ui.Button("Watch Video", c, menu.WatchAdvertisement);
        Ui.Button("Back", c, menu.GoToMainMenu);
        // The hero label is a child of the HideHeroUnit object.
        Ui.Label("Hero Unit Text", Ui.Add<HideHeroUnit>("Hero Unit", c).transform, "Episode 2 is out now!");

        SelectDefaultEpisodeMenuItem list = Ui.Add<SelectDefaultEpisodeMenuItem>("Episode Menu", c);
        menu.episodeMenu = list;
        // Episodes from 8 up go to the special panel: with n from 1 to 9, episodes 1 to 7 land in
        // Episode List Panel and 8 and 9 in Special Stories Panel.
        list.specialEpisodesBeginAt = 8;
        list.episodes = new List<Button>();
        GameObject episodesPanel = Ui.Node("Episode List Panel", list.transform);
        // The special panel starts inactive, so the episode list shows first.
        GameObject specialPanel = Ui.Node("Special Stories Panel", list.transform, false);
        list.episodeListButton = Ui.Button("Episode List", list.transform, () => ShowOnly(episodesPanel, specialPanel));
        list.specialListButton = Ui.Button("Special Stories", list.transform, () => ShowOnly(specialPanel, episodesPanel));
        for (int n = 1; n <= 9; n++)
        {
            // A per-pass copy for the click handler, since the for loop's n is one variable.
            int episode = n;
            Transform panel = (n < list.specialEpisodesBeginAt ? episodesPanel : specialPanel).transform;
            EpisodeAvailabilityDisplay display = Ui.Add<EpisodeAvailabilityDisplay>("Episode " + n + " Panel", panel);
            display.episodeNumber = n;
            display.episodeButton = Ui.Button("Episode " + n, display.transform, () => menu.SelectEpisode(episode));
            display.lockImage = Ui.Add<Image>("Episode " + n + " Lock", display.transform);
            Ui.Label("Episode " + n + " Lock Text", display.lockImage.transform, "locked");
            display.priceText = Ui.Label("Episode " + n + " Price", display.transform);
            // Buttons are added in episode order, so episode n sits at index n - 1 whichever panel
            // holds it.
            list.episodes.Add(display.episodeButton);
        }
        return canvas;
    }

    public static GameObject BuildEndEpisode()
    {
        GameObject canvas = Ui.Canvas();
        Transform c = canvas.transform;
        EndEpisodeMenu menu = Controller<EndEpisodeMenu>("End Episode Menu", c);
        menu.dismissTitleCardButton = Ui.Button("Title Card", c, menu.DismissTitleCard);
        // The title card button carries DynamicPreviewBackground, set to use the next episode's
        // title card, with its image as a child.
        DynamicPreviewBackground background = menu.dismissTitleCardButton.gameObject.AddComponent<DynamicPreviewBackground>();
        background.useNextEpisodeTitleCard = true;
        background.previewBackground = Ui.Image("Title Card Image", menu.dismissTitleCardButton.transform);
        // EndOfEpisodeTextUpdater gets two labels: To Be Continued under itself and the Buy
        // Episode button's title further down.
        EndOfEpisodeTextUpdater updater = Ui.Add<EndOfEpisodeTextUpdater>("End Of Episode Text", c);
        updater.toBeContinuedText = Ui.Label("To Be Continued", updater.transform);

        // The assignment inside the expression stores the panel on the menu and uses its transform
        // as the parent for the purchase buttons.
        Transform buy = (menu.purchaseNeededDisplay = Panel("Purchase Needed", c, "The next episode needs to be unlocked.")).transform;
        // buyEpisodeText is the label inside the Buy Episode button.
        updater.buyEpisodeText = Ui.Label("Buy Episode Title", Ui.Button("Buy Episode", buy, menu.BuyEpisode).transform);
        Ui.Button("Buy Bundle", buy, menu.BuyBundle);
        Ui.Button("Watch Video", buy, menu.WatchAdvertisement);
        Ui.Button("Episodes", buy, menu.GoToEpisodes);

        // The same pattern for the end-of-game panel; both panels start active.
        Transform end = (menu.endGameDisplay = Panel("End Game", c, "Thank you for playing every episode!")).transform;
        // Web Page hands a fixed address to menu.OpenURL.
        Ui.Button("Web Page", end, () => menu.OpenURL("https://example.org/"));
        Ui.Button("Main Menu", end, menu.GoToMainMenu);
        return canvas;
    }

    public static GameObject BuildOBBDownloader()
    {
        GameObject canvas = Ui.Canvas();
        Transform c = canvas.transform;
        // Built without Controller, so this scene has no SceneBase component and no Debug Tool
        // node.
        AndroidOBBDownloader downloader = Ui.Add<AndroidOBBDownloader>("OBB Downloader", c);
        downloader.networkDelay = 0.5f;
        // The permission button, the downloading text and the error text all go to the downloader
        // as GameObjects.
        downloader.promptButton = Ui.Button("Allow Storage", c, downloader.AskForWritePermission).gameObject;
        downloader.downloadingText = Ui.Label("Downloading Text", c, "Downloading…").gameObject;
        downloader.errorText = Ui.Label("Error Text", c, "Could not download the game data.").gameObject;
        return canvas;
    }
}

/// <summary>
/// Builders for the shared menu prefabs; each returns a new root with no parent.
/// </summary>
public static class MenuPrefabs
{
    static AudioSource Source(string in_name, Transform in_parent, bool in_loop)
    {
        AudioSource source = Ui.Add<AudioSource>(in_name, in_parent);
        // Only looping is set; any other AudioSource setting keeps its default.
        source.loop = in_loop;
        return source;
    }

    public static GameObject AppGlobal()
    {
        GameObject root = new GameObject("AppGlobal");
        AppGlobal global = root.AddComponent<AppGlobal>();
        // Both music sources loop, the second going to AppGlobal's crossfade field; the SFX source
        // does not loop.
        global.music = Source("Music", root.transform, true);
        global.audioSourceForMusicCrossfading = Source("Music Crossfade", root.transform, true);
        global.sfx = Source("SFX", root.transform, false);
        root.AddComponent<CheatMaster>();
        // 16 by 9 is the chosen ratio, and a resolution is given for each of the two ratios.
        WindowSizeManager window = root.AddComponent<WindowSizeManager>();
        window.aspectRatio = WindowSizeManager.AspectRatio._16By9;
        window.resolutionFor16By9 = new Vector2(1280, 720);
        window.resolutionFor4By3 = new Vector2(1024, 768);
        return root;
    }

    public static GameObject AlertBox()
    {
        GameObject root = new GameObject("AlertBox");
        // AlertBox has one button, with its title label as a child.
        AlertBox box = root.AddComponent<AlertBox>();
        box.message = Ui.Label("Alert Message", root.transform);
        box.button = Ui.Button("Alert Button", root.transform);
        box.buttonTitle = Ui.Label("Alert Button Title", box.button.transform);
        return root;
    }

    public static GameObject OptionBox()
    {
        GameObject root = new GameObject("OptionBox");
        // Like AlertBox, but with two buttons, each with its own title label.
        OptionBox box = root.AddComponent<OptionBox>();
        box.message = Ui.Label("Option Message", root.transform);
        box.button1 = Ui.Button("Option 1", root.transform);
        box.button1Title = Ui.Label("Option 1 Title", box.button1.transform);
        box.button2 = Ui.Button("Option 2", root.transform);
        box.button2Title = Ui.Label("Option 2 Title", box.button2.transform);
        return root;
    }
}
