// One test a job for the tools and builds (JOBS.md 25-28): the debug tool, the string and
// variable extractors, the hidden command overlay and the demo timer.
using System;
using System.IO;
using Xunit;

public class ToolJobTests
{
    [Fact]
    public void TheDebugToolOpensShowsItsFlagsAndEditsEveryStoryVariable()
    {
        // Saved.Game with only a scene opens the story at "Wake up, Ann!".
        PlayerRun p = Saved.Game("Game");
        Assert.Contains("Other Display: Wake up, Ann!", p.last);
        string open = p.Do("press Debug");
        // The open tool lists variables from several episodes, from gl_clue_abbymarceldate to
        // ep9_d3_hannamovie.
        Assert.Contains("DEBUG TOOL OPEN", open);
        Assert.Contains("Name: gl_clue_abbymarceldate", open);
        Assert.Contains("Name: ep9_d3_hannamovie", open);
        // A click with the tool open leaves the story line where it was.
        Assert.Contains("Other Display: Wake up, Ann!", p.Do("click"));
        // Each toggle reports its new state, and a second press of the same button turns it back.
        Assert.Contains("Debug Status: Saving disabled", p.Do("press Disable Saving"));
        Assert.Contains("Debug Status: Load files from start: on", p.Do("press Load From Start"));
        Assert.Contains("Debug Status: Verbose debugging on", p.Do("press Verbose"));
        Assert.Contains("Debug Status: Skipping until Set", p.Do("press Skip Until Set"));
        Assert.Contains("Debug Status: Not skipping until Set", p.Do("press Skip Until Set"));
        Assert.Contains("Debug Status: Saving enabled", p.Do("press Disable Saving"));

        string editor = p.Do("press Edit Variable");
        // The editor opens on ep9_d3_hannamovie; Assign sets it and tags the status line with
        // (Debug Tool).
        Assert.Contains("Variable Name: ep9_d3_hannamovie", editor);
        p.Do("type New Value = yes");
        string assigned = p.Do("press Assign");
        Assert.Contains("Debug Status: ep9_d3_hannamovie = yes (Debug Tool)", assigned);
        Assert.Contains("Value: yes", assigned);

        Assert.DoesNotContain("DEBUG TOOL OPEN", p.Do("press Close Debug"));
        // Once the tool is closed, clicks advance the story, and the edited value reaches the
        // autosave.
        Assert.DoesNotContain("Wake up, Ann!", p.Do("click"));
        p.Do("click", "click");
        Assert.Contains("ep9_d3_hannamovie,yes", p.File("0_autosave.xml"));

        // A story <set> shows its change in the status line and in its row of the variable list.
        string set = Saved.Game("Game", Saved.Slot(in_episode: "graphics", in_file: "dx_main", in_position: "1")).Do("press Debug");
        Assert.Contains("Debug Status: demo_pick = explore (was undefined)", set);
        Assert.Matches(@"Name: demo_pick\s+Value: explore", set);
    }

    [Fact]
    public void TheScriptListLoadsAScriptAndTheToolClearsSavesAndSettings()
    {
        PlayerRun p = Saved.Game("Game");
        // Pressing a script's entry loads it and closes the tool; the autosave switches to that
        // file and to episode1.
        string loaded = p.Do("press Debug", "press episode1/sc_day1_openlocker");
        Assert.Contains("Thought Display: My very own locker.", loaded);
        Assert.DoesNotContain("DEBUG TOOL OPEN", loaded);
        Assert.Contains("<filename>sc_day1_openlocker</filename>", p.File("0_autosave.xml"));
        Assert.Contains("<currentEpisode>episode1</currentEpisode>", p.File("0_autosave.xml"));

        // Clear Settings deletes settings.xml and returns to MainMenu. Clear Saves then deletes
        // the autosave, and a second later the Character scene shows.
        Assert.Contains("== MainMenu", p.Do("press Debug", "press Clear Settings"));
        Assert.Null(p.File("settings.xml"));
        p.Do("press Continue", "press Debug", "press Clear Saves");
        Assert.Null(p.File("0_autosave.xml"));
        Assert.Contains("== Character", p.Do("wait 1"));
    }

    [Fact]
    public void ExportScriptsCopiesEveryListedScript()
    {
        PlayerRun p = Saved.Game("Game");
        // DoNotVerify returns the documents path even if the folder does not exist yet.
        string documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
        DateTime before = DateTime.Now.AddSeconds(-1);
        p.Do("press Debug", "press Export Scripts");
        DirectoryInfo exported = null;
        foreach (DirectoryInfo folder in new DirectoryInfo(documents).GetDirectories("Scripts-Exported-*"))
        {
            // Any export folder created from one second before the press onward is taken as this
            // export.
            if (folder.CreationTime >= before)
            {
                exported = folder;
            }
        }
        Assert.NotNull(exported);
        try
        {
            Assert.Contains("<endChapter/>", File.ReadAllText(Path.Combine(exported.FullName, "episode1", "sc_day1_openlocker.xml")));
            // The episode4 folder holds 38 exported files.
            Assert.Equal(38, exported.GetDirectories("episode4")[0].GetFiles().Length);
        }
        finally
        {
            // The exported folder is deleted even when an assert fails.
            exported.Delete(true);
        }
    }

    [Fact]
    public void TheExtractorsWriteTheTextsAndVariablesOfAChosenFolder()
    {
        PlayerRun p = Saved.Game("Game");
        // The Chapter picker chooses the folder for Extract Strings, and the Episode picker the
        // one for Extract Variables.
        p.Do("press Debug", "choose Chapter = episode1", "press Extract Strings", "choose Episode = graphics", "press Extract Variables");
        string strings = p.File("episode1_strings.txt");
        Assert.Contains("FILE: sc_day1_morningroom", strings);
        Assert.Contains("FILE: sc_day1_openlocker", strings);
        // The name tag is written as playerName, and a file's lines are joined by |.
        Assert.Contains("Wake up, playerName!|First day at the new school.", strings);
        string variables = p.File("graphics_variables.txt");
        Assert.Contains("FILE: dx_main", variables);
        // Each set variable's name and value are written run together. Files that set none, such
        // as dx_second, are listed under a separate heading.
        Assert.Contains("demo_pickexplore", variables);
        Assert.Contains("* No variables set in these files:", variables);
        Assert.Contains("dx_second", variables);
    }

    [Fact]
    public void DraggingRoundTheQuartersShowsTheCommandOverlay()
    {
        PlayerRun p = Saved.Game("Game");
        // One lap visits four screen points. Two laps show no overlay, three show it, and it is
        // gone after ten seconds.
        const string ROUND = "300,600 1000,600 1000,200 300,200 ";
        Assert.DoesNotContain("gui:", p.Do("drag " + ROUND + ROUND));
        string shown = p.Do("drag " + ROUND + ROUND + ROUND);
        Assert.Contains("gui: Show all commands [Reserved]", shown);
        Assert.Contains("gui: 231023102310", shown);
        Assert.DoesNotContain("gui:", p.Do("wait 10"));
    }

    [Fact]
    public void WhenTheDemoTimeIsUpTheSavesAreErasedAndTheGameEnds()
    {
        // The Game scene is entered twice before the time is up, and the end shows one alert.
        PlayerRun p = Saved.Game("Game");
        p.Do("press Home", "press Continue");
        // With the Game scene entered twice, starting the timer at 0 ends the demo time at once
        // and erases the autosave.
        p.Call("DemoTimer", "StartDemoTimer", 0);
        Assert.Null(p.File("0_autosave.xml"));
        string ended = p.Do("click");
        // Exactly one output line holds the alert message.
        Assert.Single(ended.Split('\n'), line => line.Contains("Alert Message: Thank you for visiting us!"));
        Assert.Contains("Other Display: Wake up, Ann!", ended);
        Assert.Contains("== Character", p.Do("press Alert Button"));
    }
}
