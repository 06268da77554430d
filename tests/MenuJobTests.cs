// One test a job for the menus, slots, options, episodes, store, videos, end of episode and the
// Android start (JOBS.md 1-5, 19-24, 29-31), each through the player as a user would drive it.
using System.IO;
using Xunit;

public class MenuJobTests
{
    [Fact]
    public void StartLoadsTheSettingsTheSlotTheStoreAndVideosThenPlaysTheTheme()
    {
        // With no slots passed, Saved.Game writes settings.xml and the default slot-0 autosave,
        // and p.last holds everything printed during start-up. So each check here reads the start
        // output: the store and ads setup, the scene header and the theme music.
        PlayerRun p = Saved.Game("MainMenu");
        Assert.Contains("currentSaveSlot: 0", p.last);
        Assert.Contains("[IAPManager] Init complete", p.last);
        Assert.Contains("InitAds()", p.last);
        Assert.Contains("== MainMenu", p.last);
        Assert.Contains("Music: plays theme", p.last);
        Assert.Contains("Continue: (button)", p.last);
    }

    [Fact]
    public void AFirstStartGoesToCharacterOnceAndWritesDefaultSettings()
    {
        // There is no settings.xml, and the autosave is only an empty root element. The run must
        // open Character, write default settings and delete that autosave, since File returns null
        // for a missing file.
        PlayerRun p = new PlayerRun("MainMenu", ("0_autosave.xml", "<autosave/>"));
        Assert.Contains("== Character", p.last);
        Assert.Contains("<dataVersion>2017.11.29-pm</dataVersion>", p.File("settings.xml"));
        Assert.Null(p.File("0_autosave.xml"));
        string menu = p.Do("press Back");
        Assert.Contains("== MainMenu", menu);
        // The disabled Continue is looked for in the output of "wait 1", not of "press Back",
        // because Do returns only what its last command printed.
        Assert.Contains("Continue: (button, disabled)", p.Do("wait 1"));
    }

    [Fact]
    public void ContinueResumesTheSavedGameWithItsMusic()
    {
        PlayerRun p = Saved.Game("MainMenu");
        string game = p.Do("press Continue");
        Assert.Contains("== Game", game);
        // The music line is read from the later "wait 1", not from "press Continue", so it appears
        // after the scene switch.
        Assert.Contains("plays neutral", p.Do("wait 1"));
    }

    [Fact]
    public void CharacterTakesANameALookAndPronouns()
    {
        PlayerRun p = new PlayerRun("Character");
        Assert.Contains("Preview Text: Say hi to her!", p.last);
        // Letters pass through, while each of &, / and \ (the trailing \\ is one backslash in C#)
        // is expected to show as □. That gives [Ann□□b□] for "Ann&/b\".
        Assert.Contains("Name Entry: [Ann□□b□]", p.Do("type Name Entry = Ann&/b\\"));
        // Look Male and Look Female act as a pair: turning one on is expected to turn the other
        // off.
        Assert.Contains("Look Male: (on)", p.Do("press Look Male"));
        Assert.Contains("Look Female: (off)", p.last);
        Assert.Contains("Preview Text: Say hi to them!", p.Do("press Go By They"));
        Assert.Contains("Preview Text: Say hi to him!", p.Do("press Go By He"));
        Assert.Contains("== SelectSaveSlot", p.Do("press Next"));
    }

    [Fact]
    public void ANewGameTakesASlotAndStartsEpisodeOneAsTheCharacter()
    {
        // The default slot 0 exists, but choosing "Slot 1" still writes 0_autosave.xml. Displayed
        // slot numbers are one above the file numbers. Next stays disabled until a slot has been
        // picked and confirmed with Option 1.
        PlayerRun p = Saved.Game("Character");
        p.Do("type Name Entry = Bo", "press Look Male", "press Go By He", "press Next");
        Assert.Contains("Next: (button, disabled)", p.last);
        string asked = p.Do("press Slot 1");
        Assert.Contains("Option Message: Select this slot for your new game?", asked);
        p.Do("press Option 1");
        Assert.Contains("Slot 1 Name: Bo's Story", p.last);
        Assert.Contains("Slot 1 Episode: Episode 1", p.last);
        Assert.Contains("== Game", p.Do("press Next"));
        string save = p.File("0_autosave.xml");
        Assert.Contains("<player>Bo</player>", save);
        Assert.Contains("<pronoun>heHimHis</pronoun>", save);
        Assert.Contains("<gender>male</gender>", save);
        Assert.Contains("<filename>sc_day1_morningroom</filename>", save);
    }

    [Fact]
    public void LanguageQuitAndEscapeOnEachScreen()
    {
        // The saved language is loaded, so the game's autosave keeps it until English is pressed.
        PlayerRun p = Saved.Game("MainMenu", Saved.Slot(in_language: "zh"));
        p.Do("press Continue", "press Home");
        Assert.Contains("<language>zh</language>", p.File("0_autosave.xml"));
        p.Do("press English");
        Assert.Contains("<language>en</language>", p.File("0_autosave.xml"));
        p.Do("press Chinese");
        // Switching to Chinese must print no error line, and the check only covers that command's
        // output.
        Assert.DoesNotContain("error", p.last);
        p.Do("key escape");
        // Escape on the main menu ends the session rather than moving to another scene.
        Assert.True(p.ended);
        foreach ((string from, string to) in new[] { ("Character", "MainMenu"), ("SelectSaveSlot", "Character"), ("SaveSlots", "Game"),
            ("Options", "Game"), ("Episodes", "MainMenu"), ("EndEpisode", "Episodes"), ("Game", "Options") })
        {
            // Each pair starts a fresh run on the first scene. The trailing space makes the header
            // match stop at the whole scene name. Escape on Game opens Options, and escape on
            // Options returns to Game.
            Assert.Contains("== " + to + " ", Saved.Game(from).Do("key escape"));
        }
    }
}

public class SlotOptionAndEpisodeJobTests
{
    [Fact]
    public void SaveSlotsSaveAskBeforeOverwritingAndLoad()
    {
        // Slot 0 holds position 5, and displayed Slot 2 is empty, which is shown as "Save Story".
        // Saving there copies the current game into 1_usersave.xml.
        PlayerRun p = Saved.Game("SaveSlots", Saved.Slot(in_position: "5"));
        Assert.Contains("Slot 2 Episode: Save Story", p.last);
        string saved = p.Do("press Save 2");
        Assert.Contains("Alert Message: Saved!", saved);
        Assert.Contains("Slot 2 Name: Ann's Story", saved);
        Assert.Contains("<positionInFile>5</positionInFile>", p.File("1_usersave.xml"));
        // Alert Button dismisses the "Saved!" alert first. Saving onto the occupied displayed Slot
        // 1 must ask before overwriting.
        Assert.Contains("Option Message: Overwrite this slot with / your current game?", p.Do("press Alert Button", "press Save 1"));
        p.Do("press Option 1");
        Assert.Contains("Alert Message: Saved!", p.last);
        Assert.Contains("Option Message: Load the game in this slot", p.Do("press Alert Button", "press Load 2"));
        Assert.Contains("== Game", p.Do("press Option 1"));
        // Loading displayed Slot 2 makes file slot 1 current, so the loaded game, still at
        // position 5, is written to 1_autosave.xml.
        Assert.Contains("<positionInFile>5</positionInFile>", p.File("1_autosave.xml"));
    }

    [Fact]
    public void LoadAutosaveAsksThenPlays()
    {
        PlayerRun p = Saved.Game("SaveSlots", Saved.Slot());
        Assert.Contains("Autosave Name: Ann's Story", p.last);
        Assert.Contains("Option Message: Load the last autosave", p.Do("press Load Autosave"));
        Assert.Contains("== Game", p.Do("press Option 1"));
    }

    [Fact]
    public void ErasingTheCurrentSlotMovesToAnotherOrToCharacter()
    {
        // Two slots give three files: settings.xml, 0_autosave.xml for Ann and 2_autosave.xml for
        // Cy.
        PlayerRun p = Saved.Game("SaveSlots", Saved.Slot(), Saved.Slot(2, in_name: "Cy"));
        p.Do("press Erase 1", "press Option 1");
        Assert.Contains("Slot 1 Episode: Save Story", p.last);
        // Erasing displayed Slot 1 removes file slot 0, and the current slot moves to the
        // remaining file slot 2.
        Assert.Contains("<currentSaveSlot>2</currentSaveSlot>", p.File("settings.xml"));
        Assert.Null(p.File("0_autosave.xml"));
        // Displayed Slot 3 is file slot 2, the last save left. Erasing it must raise an alert
        // whose button leads to Character.
        Assert.Contains("Alert Message: Last save slot erased", p.Do("press Erase 3", "press Option 1"));
        Assert.Contains("== Character", p.Do("press Alert Button"));
    }

    [Fact]
    public void OptionsRestartTheEpisodeSwapTabsAndScrollTheCredits()
    {
        PlayerRun p = Saved.Game("Options", Saved.Slot(in_position: "5", in_file: "sc_day1_openlocker"));
        Assert.Contains("Option Message: Are you sure you want / to restart this episode?", p.Do("press Restart Episode"));
        Assert.Contains("== MainMenu", p.Do("press Option 1"));
        // Restarting resets the autosave to the first file of episode one at position 0, even
        // though the save was at position 5 in another file.
        Assert.Contains("<positionInFile>0</positionInFile>", p.File("0_autosave.xml"));
        Assert.Contains("<filename>sc_day1_morningroom</filename>", p.File("0_autosave.xml"));

        // This run has no data files, so there is no current save, and Restart Episode answers
        // with an alert.
        PlayerRun empty = new PlayerRun("Options");
        float start = (float)empty.Member("UnityEngine.UI.ScrollRect", "verticalNormalizedPosition");
        Assert.Contains("Alert Message: Current save slot is empty.", empty.Do("press Restart Episode"));
        // The credits scroll position is read through reflection before and after one command. It
        // is expected to fall, which means the credits scroll while commands run.
        Assert.True((float)empty.Member("UnityEngine.UI.ScrollRect", "verticalNormalizedPosition") < start);
        Assert.Contains("Credits Text", empty.last);
        string fonts = empty.Do("press Fonts");
        Assert.DoesNotContain("Credits Text", fonts);
        Assert.Contains("Credits Text", empty.Do("press Credits"));
    }

    [Fact]
    public void EpisodesPreviewLockPlayAndTheDefaultList()
    {
        PlayerRun p = Saved.Game("Episodes", Saved.Slot());
        Assert.Contains("Preview Description: Welcome to Weasel Heights.", p.last);
        Assert.Contains("Preview Background: image locker_opened", p.last);
        Assert.Contains("Hero Unit", p.last);
        // A locked episode still updates the preview, but Play stays disabled. Pressing a disabled
        // button prints a "not interactable" line instead of acting.
        string locked = p.Do("press Episode 3");
        Assert.Contains("Preview Background: image school_poster", locked);
        Assert.Contains("Play: (button, disabled)", locked);
        Assert.Contains("Lock Text", locked);
        Assert.Contains("Play is not interactable", p.Do("press Play"));

        // With a save in episode9, the list is expected to hold episode 9 and not episode 1, so
        // the list depends on the saved episode.
        PlayerRun special = Saved.Game("Episodes", Saved.Slot(in_episode: "episode9", in_file: "d1_00_variables"));
        Assert.Contains("Episode 9: (button)", special.last);
        Assert.DoesNotContain("Episode 1: (button)", special.last);

        // The variable completedEpisode2,True unlocks episode 3. Playing it writes its first file
        // and the new episode name into the autosave.
        PlayerRun done = Saved.Game("Episodes", Saved.Slot(in_episode: "episode2", in_file: "d1_00_variables", in_variables: "completedEpisode2,True"));
        Assert.Contains("== Game", done.Do("press Episode 3", "press Play"));
        Assert.Contains("<filename>d1_00_variables</filename>", done.File("0_autosave.xml"));
        Assert.Contains("<currentEpisode>episode3</currentEpisode>", done.File("0_autosave.xml"));
    }
}

public class StoreVideoAndEndJobTests
{
    [Fact]
    public void TheStoreAnswersEveryPurchaseUnpaidAndOnlyATestCanPay()
    {
        PlayerRun p = Saved.Game("Episodes");
        Assert.Contains("Option Message: S A V E ! / Purchase LongStory / All Episode Bundle ?", p.Do("press Bundle"));
        Assert.Contains("Alert Message: Unable to complete purchase / Error: PaymentDeclined", p.Do("press Option 1"));
        Assert.Contains("Option Message: S A V E  50 %", p.Do("press Alert Button", "press Sale"));
        Assert.Contains("Alert Message: Unable to complete purchase / Error: PaymentDeclined", p.Do("press Option 1"));
        Assert.Contains("Alert Message: Purchases were restored on install.", p.Do("press Alert Button", "press Restore"));
        // Neither the declined purchases nor Restore may mark the bundle unlocked in settings.
        Assert.DoesNotContain("<bundleUnlocked>True</bundleUnlocked>", p.File("settings.xml"));

        p.Do("press Alert Button", "press Bundle", "press Option 1");
        p.Call("UnityEngine.Purchasing.StandInStore", "CompletePurchase", "bundleUnlocked");
        Assert.Contains("<bundleUnlocked>True</bundleUnlocked>", p.File("settings.xml"));
    }

    [Fact]
    public void ARewardedVideoOffersTheDiscountedChapterThroughTheStore()
    {
        PlayerRun p = Saved.Game("MainMenu");
        string shown = p.Do("press Watch Video");
        // One "press Watch Video" is expected to show the video line, switch to Episodes and show
        // the Sale button.
        Assert.Contains("(a rewarded video plays", shown);
        Assert.Contains("== Episodes", shown);
        Assert.Contains("Sale: (button)", shown);
        string after = p.Do("wait 3");
        Assert.Contains("Triggering discount purchase", after);
        Assert.Contains("Alert Message: Unable to complete purchase / Error: PaymentDeclined", after);
        // After three seconds the discount purchase is triggered and declined, and the Sale button
        // is gone from the screen print.
        Assert.DoesNotContain("Sale: (button)", after);
        Assert.Contains("Preview Description: While trying to solve the mystery of Em", after);

        // A second AppGlobal, as a scene holding one would make, is dropped: the video rewards once.
        PlayerRun episodes = Saved.Game("Episodes");
        episodes.Call("MenuPrefabs", "AppGlobal");
        // rewarded holds only the output of "wait 3", the last command. Assert.Single requires
        // exactly one "Triggering discount purchase" in it, so the second AppGlobal must add no
        // second reward.
        string rewarded = episodes.Do("press Watch Video", "wait 3");
        Assert.Contains("Alert Message: Unable to complete purchase", rewarded);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(rewarded, "Triggering discount purchase"));
    }

    [Fact]
    public void EndChapterLogsTheEpisodeCompleteResetsItStopsTheMusicAndShowsTheEnd()
    {
        PlayerRun p = Saved.Game("MainMenu", Saved.Slot(in_file: "sc_day1_openlocker", in_music: "tense"));
        Assert.Contains("plays tense at volume 1.00", p.Do("press Continue", "wait 1"));
        // Only the third click's output is kept, and the EndEpisode header is expected in it.
        string end = p.Do("click", "click", "click");
        Assert.Contains("== EndEpisode", end);
        Assert.Contains("plays tense at volume 0.00", p.Do("wait 1"));
        string save = p.File("0_autosave.xml");
        // Ending the episode records completedEpisode1, resets the file to the start of episode
        // one and stores music "none" with the bedroom_night background.
        Assert.Contains("completedEpisode1,True", save);
        Assert.Contains("<filename>sc_day1_morningroom</filename>", save);
        Assert.Contains("<currentMusic>none</currentMusic>", save);
        Assert.Contains("<background>backgrounds/bedroom_night</background>", save);
    }

    [Fact]
    public void TheEndOfAnEpisodeLeadsToTheNextOneOrTheEndOfTheGame()
    {
        PlayerRun p = Saved.Game("EndEpisode");
        // Default slot data is in episode1, so the end card points to episode 2 and its title
        // card.
        Assert.Contains("To Be Continued: TO BE CONTINUED IN / EPISODE 2!", p.last);
        Assert.Contains("Title Card Image: image title_card2", p.last);
        Assert.Contains("== Game", p.Do("press Title Card"));
        Assert.Contains("<baseURL>episode2</baseURL>", p.File("0_autosave.xml"));
        Assert.Contains("<currentEpisode>episode2</currentEpisode>", p.File("0_autosave.xml"));

        PlayerRun last = Saved.Game("EndEpisode", Saved.Slot(in_episode: "episode9"));
        // For episode9 the Web Page button appears only after the title card is pressed.
        Assert.DoesNotContain("Web Page", last.last);
        Assert.Contains("Web Page: (button)", last.Do("press Title Card"));
        // The stub's OpenURL only logs, so the link is checked through its "open url:" log line.
        Assert.Contains("open url: https://example.org/", last.Do("press Web Page"));
    }

    [Fact]
    public void TheAndroidStartAsksForStorageFetchesTheExpansionFileThenShowsTheMenu()
    {
        PlayerRun p = new PlayerRun("OBBDownloader");
        Assert.Contains("Allow Storage: (button)", p.last);
        Assert.DoesNotContain("== MainMenu", p.Do("wait 2"));
        // Waiting, even past 60 seconds, does not get past the storage request: the button is
        // still there.
        Assert.Contains("Allow Storage: (button)", p.Do("wait 61"));
        // Both outputs are joined because Do keeps only the last command's output. The permission
        // press and the following wait each print part of the flow.
        string flow = p.Do("press Allow Storage") + p.Do("wait 1");
        Assert.True(File.Exists(Path.Combine(p.data, "obb", "main.1.obb")));
        Assert.Contains("OBB downloading should be complete", flow);
        Assert.Contains("Creating app global", flow);
        // The run has no settings or save, so after the download the first start goes to
        // Character, not the main menu.
        Assert.Contains("== Character", flow);
    }

    [Fact]
    public void ButtonsClickAndEverySoundMutesFadesAndComesBack()
    {
        PlayerRun p = Saved.Game("MainMenu");
        // The theme starts at volume 0.97, not 1.00.
        Assert.Contains("Music: plays theme at volume 0.97", p.last);
        Assert.Contains("SFX: plays click once", p.Do("press New Game"));
        p.Do("press Back", "press Continue");
        Assert.Contains("Music Crossfade: plays neutral at volume 1.00", p.Do("wait 1"));
        string muted = p.Do("press Options", "press Mute");
        // Muting drops the crossfade music to volume 0 at once and writes mute True to
        // settings.xml. Pressing Mute again restores volume 1.00.
        Assert.Contains("Music Crossfade: plays neutral at volume 0.00", muted);
        Assert.Contains("<mute>True</mute>", p.File("settings.xml"));
        Assert.Contains("Music Crossfade: plays neutral at volume 1.00", p.Do("press Mute"));
    }

    [Fact]
    public void TheWindowSizeIsSetOnce()
    {
        PlayerRun p = Saved.Game("MainMenu");
        // The start output must hold exactly one resolution line, and later scene changes such as
        // Options to Main Menu must print none.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(p.last, "Screen resolution set to 1280x720 windowed"));
        Assert.DoesNotContain("Screen resolution", p.Do("press Options", "press Main Menu"));
    }
}
