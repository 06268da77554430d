// One test a job for the story (JOBS.md 6-16 and 18), each through the player as a user would
// drive it, mostly on the Test Scripts tour (graphics/dx_main, then dx_second), and the error
// paths they rest on.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using Xunit;

/// <summary>
/// Each test starts the game from a save built by Saved.Slot and drives it with PlayerRun.Do
/// commands such as press, click and wait. It then checks the returned screen text, the autosave,
/// or game objects read by reflection through the run.
/// </summary>
public class StoryJobTests
{
    /// <summary>The Game scene (or another) with a save in the tour's file at that node.</summary>
    static PlayerRun Tour(string in_file, string in_position, string in_extra = "", string in_variables = "", string in_name = "Ann",
        string in_gender = "male", string in_mode = "normal", string in_scene = "Game")
    {
        (string name, string text) slot = Saved.Slot(in_episode: "graphics", in_file: in_file, in_position: in_position, in_extra: in_extra,
            in_variables: in_variables, in_name: in_name);
        // Saved.Slot writes gender male and display mode normal; these replacements put the
        // requested values into the slot's XML.
        slot.text = slot.text.Replace("<gender>male", "<gender>" + in_gender).Replace("<displayMode>normal", "<displayMode>" + in_mode);
        return Saved.Game(in_scene, slot);
    }

    static string Clicks(PlayerRun in_run, int in_count)
    {
        // Sends in_count clicks in one Do call and returns the output they produce together.
        return in_run.Do(Enumerable.Repeat("click", in_count).ToArray());
    }

    /// <summary>A value in the autosave, by XPath, e.g. the graphics episode's position.</summary>
    static string Save(PlayerRun in_run, string in_path)
    {
        XmlDocument save = new XmlDocument();
        save.LoadXml(in_run.File("0_autosave.xml"));
        // A path that matches nothing makes SelectSingleNode return null, and reading InnerText
        // then throws, failing the test.
        return save.SelectSingleNode(in_path).InnerText;
    }

    static string Episode(PlayerRun in_run, string in_element)
    {
        // The episode's data sits in the episode element whose baseURL child is graphics;
        // in_element names one of its children, such as filename or positionInFile.
        return Save(in_run, "//episode[baseURL='graphics']/" + in_element);
    }

    /// <summary>Follows members (properties or fields) from an object, e.g. a display's text size.</summary>
    static object Read(object in_of, params string[] in_path)
    {
        foreach (string member in in_path)
        {
            PropertyInfo property = in_of.GetType().GetProperty(member);
            // Each step tries a public property first, then a field of that name. A name that is
            // neither makes GetField return null, and the call throws. Structs such as
            // localPosition come back boxed, so x can be read from them in turn.
            in_of = property != null ? property.GetValue(in_of) : in_of.GetType().GetField(member).GetValue(in_of);
        }
        return in_of;
    }

    static object Game(PlayerRun in_run, params string[] in_path)
    {
        // The first path element is read from GameController through the run, and Read walks the
        // rest.
        return Read(in_run.Member("GameController", in_path[0]), in_path.Skip(1).ToArray());
    }

    static object Find(PlayerRun in_run, string in_name)
    {
        // GameObject.Find is reached through the run's types and invoked statically. It returns
        // null when no active object has that name.
        return in_run.Type("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { in_name });
    }

    static object Texture(PlayerRun in_run, string in_path)
    {
        // The (string, Type) overload is picked explicitly from Resources.Load's overloads. Tests
        // compare the result with Assert.Same against the shown texture, so both must be the same
        // object.
        MethodInfo load = in_run.Type("UnityEngine.Resources").GetMethod("Load", new[] { typeof(string), typeof(Type) });
        return load.Invoke(null, new object[] { in_path, in_run.Type("UnityEngine.Texture") });
    }

    [Fact]
    public void TestScriptsPlaysTheTourFromItsStart()
    {
        PlayerRun p = Saved.Game("MainMenu", Saved.Slot());
        // The Test Scripts button starts the tour at dx_main's first node and autosaves the
        // graphics episode.
        string game = p.Do("press Test Scripts");
        Assert.Contains("== Game", game);
        Assert.Contains("Background: image classroom", game);
        Assert.Contains("Other Display: Hi, Ann!", game);
        Assert.Equal("graphics", Save(p, "/autosave/currentEpisode"));
        Assert.Equal("dx_main", Episode(p, "filename"));

        // A tour left part way (here at dx_second's node 4) starts over too, not at that node of dx_main.
        PlayerRun left = Tour("dx_second", "4", in_scene: "MainMenu");
        Assert.Contains("Other Display: Hi, Ann!", left.Do("press Test Scripts"));
        Assert.Equal("dx_main", Episode(left, "filename"));
        Assert.Equal("0", Episode(left, "positionInFile"));
    }

    [Fact]
    public void TheTourEndsOnItsLastLineAndContinueResumesIt()
    {
        PlayerRun p = Tour("dx_second", "3", in_scene: "MainMenu");
        p.Do("press Continue");
        // The tour's last line appears after a click and three seconds of waiting.
        Assert.Contains("Thought Display: That was the whole tour.", p.Do("click", "wait 3"));
        // Two more clicks stay in the Game scene on that last line instead of moving on.
        string end = Clicks(p, 2);
        Assert.Contains("== Game", end);
        Assert.Contains("Thought Display: That was the whole tour.", end);
        p.Do("press Home");
        Assert.Equal("dx_second", Episode(p, "filename"));
        // Continue resumes dx_second at its saved position, showing "Okay, talk soon!" with no
        // alert.
        string resumed = p.Do("press Continue");
        Assert.Contains("Other Display: Okay, talk soon!", resumed);
        Assert.DoesNotContain("Alert", resumed);
    }

    [Fact]
    public void TextIsTypedOutInBubblesWithTheNameAndPronounsFilledIn()
    {
        // The name is 210 characters long ("Ann" 70 times), long enough that typing it out is
        // still under way in the first output.
        string name = string.Concat(Enumerable.Repeat("Ann", 70));
        PlayerRun p = Tour("dx_main", "0", in_name: name);
        Assert.Contains("Other Display: Hi, AnnAnn", p.last);
        // The first output has the name's start but not its end followed by "!", so the text is
        // typed over time; one click completes the line.
        Assert.DoesNotContain(name + "!", p.last);
        Assert.Contains("Other Display: Hi, " + name + "!", Clicks(p, 1));
        Assert.Contains("Other Display: This is the tag tour.", Clicks(p, 1));
        // The pronoun tags come out as them, they and Theirs for the save Saved.Slot builds; the
        // last is capitalised at the start of its line.
        Assert.Contains("Other Display: Abby, say hi to them!", Clicks(p, 1));
        Assert.Contains("Other Display: I hear they just moved here.", Clicks(p, 1));
        Assert.Contains("Other Display: Theirs is the desk by mine.", Clicks(p, 1));
    }

    [Fact]
    public void CharacterShowsThePortraitNameLabelAndThePlayersOwnLook()
    {
        PlayerRun p = Tour("dx_main", "0");
        // The first line labels nora as New Friend, with her happy portrait and her label colour;
        // two clicks later the label reads Nora and the mood is neutral.
        Assert.Contains("Speaker Name: New Friend", p.last);
        Assert.Same(Texture(p, "characters/nora/happy"), Game(p, "speaker", "texture"));
        Assert.Equal(p.Call("Configuration", "LabelColorForSpeaker", "nora"), Game(p, "speakerNameBackground", "color"));
        Assert.Contains("Speaker Name: Nora", Clicks(p, 2));
        Assert.Same(Texture(p, "characters/nora/neutral"), Game(p, "speaker", "texture"));
        // When the player speaks, the label is the player's name, the background is the profile
        // image, and the portrait comes from the save's gender folder, male here.
        string player = Clicks(p, 5);
        Assert.Contains("Speaker Name: Ann", player);
        Assert.Contains("Speaker Background: image game_player_profile_background", player);
        Assert.Same(Texture(p, "characters/male/happy"), Game(p, "speaker", "texture"));
    }

    [Fact]
    public void AThoughtShowsInTheThoughtDisplay()
    {
        PlayerRun p = Tour("dx_second", "0");
        Assert.Contains("Player Display: Looking good today.", p.last);
        string thought = Clicks(p, 1);
        Assert.Contains("Thought Display: Is my phone buzzing?", thought);
        Assert.DoesNotContain("Player Display", thought);
        Assert.Contains("Speaker Name: Ann", thought);
    }

    [Fact]
    public void ABackgroundCrossfadesFallsBackToTheGenderedImageAndClearsTheCharacters()
    {
        PlayerRun p = Tour("dx_second", "0", "<speaker>nora</speaker><background>backgrounds/classroom</background><backgroundCharacters>abby|400|-205</backgroundCharacters>",
            in_gender: "female");
        // The node's background resolves to mirror_female for a female save. The fader still holds
        // the old classroom texture at alpha 0, so the crossfade has ended.
        Assert.Contains("Background: image mirror_female", p.last);
        Assert.Equal("classroom", Read(Game(p, "backgroundFader", "texture"), "name"));
        Assert.Equal(0f, Read(Game(p, "backgroundFader", "color"), "a"));
        // The background change removes abby both from the screen and from the saved
        // backgroundCharacters, which becomes empty.
        Assert.DoesNotContain("abby_bgCharacter", p.last);
        Assert.Null(Find(p, "abby_bgCharacter"));
        Assert.Equal("backgrounds/mirror_female", Episode(p, "background"));
        Assert.Equal(string.Empty, Episode(p, "backgroundCharacters"));
    }

    [Fact]
    public void ABackgroundCharacterIsAddedMovedAndRemoved()
    {
        PlayerRun p = Tour("dx_main", "0");
        Assert.Contains("abby_bgCharacter: image standing", Clicks(p, 2));
        object abby = Find(p, "abby_bgCharacter");
        // The saved x of 400 is shifted by 512, giving -112. The y is the saved -205 minus half
        // the image's rect height.
        Assert.Equal(400f - 512f, Read(abby, "transform", "localPosition", "x"));
        Assert.Equal(-205f - (float)Read(abby, "transform", "rect", "height") / 2, Read(abby, "transform", "localPosition", "y"));
        Assert.Equal("abby|400|-205", Episode(p, "backgroundCharacters"));
        Clicks(p, 3);
        // The move updates the same object, with x = 700 - 512 = 188, and the saved entry becomes
        // abby|700|-205.
        Assert.Equal(700f - 512f, Read(abby, "transform", "localPosition", "x"));
        Assert.Equal(new[] { "abby|700|-205" }, (System.Collections.Generic.List<string>)p.Call("SaveFile", "get_BackgroundCharacters"));
        Assert.DoesNotContain("abby_bgCharacter", Clicks(p, 1));
        Assert.Null(Find(p, "abby_bgCharacter"));
    }

    [Fact]
    public void MusicFadesInCrossfadesAndFadesOutAndAnEffectPlaysOnce()
    {
        PlayerRun p = Saved.Game("MainMenu", Saved.Slot());
        // The music is at 0.97 right after the start and at 1.00 one click later.
        Assert.Contains("Music: plays neutral at volume 0.97", p.Do("press Test Scripts"));
        Assert.Contains("Music: plays neutral at volume 1.00", Clicks(p, 1));
        Assert.Contains("SFX: plays school_bell at volume 1.00", Clicks(p, 4));
        Assert.Equal("neutral", Episode(p, "currentMusic"));
        string crossfade = Clicks(p, 1);
        // Mid-crossfade, the old track is down to 0.03 while the new one is at 0.97 on a separate
        // crossfade source.
        Assert.Contains("Music: plays neutral at volume 0.03", crossfade);
        Assert.Contains("Music Crossfade: plays tense at volume 0.97", crossfade);
        // The effect is not played again on the next line.
        Assert.DoesNotContain("school_bell", Clicks(p, 1));

        PlayerRun end = Tour("dx_second", "3", in_scene: "MainMenu");
        end.Do("press Continue", "click");
        // At the tour's end the music goes from 1.00 to 0.00 within three seconds.
        Assert.Contains("plays neutral at volume 1.00", end.last);
        Assert.Contains("plays neutral at volume 0.00", end.Do("wait 3"));
    }

    [Fact]
    public void SetVariablesAreSavedAndIfBlocksBranchByNextOrInline()
    {
        PlayerRun explore = Tour("dx_main", "1");
        Assert.Contains("Other Display: Let's go exploring!", explore.last);
        // Node 1 sets demo_pick to explore and the autosave holds it as a name,value pair.
        Assert.Contains("demo_pick,explore", Save(explore, "/autosave/variables"));
        Assert.Contains("Other Display: Unset means empty.", Clicks(explore, 1));

        // Starting at node 2 with demo_never_set given a value, the line after the rest pick is
        // the snack prompt, not "Unset means empty.".
        PlayerRun rest = Tour("dx_main", "2", in_variables: "demo_never_set,yes");
        Assert.Contains("Other Display: Quiet time it is.", rest.last);
        Assert.Contains("demo_pick,rest", Save(rest, "/autosave/variables"));
        Assert.Contains("Other Display: Pick a snack.", Clicks(rest, 1));
    }

    [Fact]
    public void FiveChoicesWithEmojiLiftThePromptAndSelectGoesToTheChosenNode()
    {
        PlayerRun p = Tour("dx_main", "6");
        string choices = Clicks(p, 1);
        // Five choices show, with the fifth off. The other display's font drops to 24, and the
        // displays sit at y 250 and 120.
        Assert.Contains("Choice 5: (off)", choices);
        Assert.Contains("Label: Apple", choices);
        Assert.Contains("Emoji: image love", choices);
        Assert.Contains("Other Display: Pick a snack.", choices);
        Assert.Equal(24, Game(p, "otherDisplay", "display", "fontSize"));
        Assert.Equal(250f, Read(Game(p, "otherDisplay", "transform", "localPosition"), "y"));
        Assert.Equal(120f, Read(Game(p, "playerDisplay", "transform", "localPosition"), "y"));
        // The first press only highlights Choice 4. Select then hides the choices, goes to the
        // chosen node and stores demo_snack as crackers.
        Assert.Contains("Choice 4: (on)", p.Do("press Choice 4"));
        string chosen = p.Do("press Select");
        Assert.Contains("Other Display: Good pick. Now I wait.", chosen);
        Assert.DoesNotContain("Choice 4", chosen);
        Assert.Contains("demo_snack,crackers", Save(p, "/autosave/variables"));
    }

    [Fact]
    public void NextWaitClickToContinueAndAnUnknownTagLeadIntoTheNextScript()
    {
        PlayerRun p = Tour("dx_main", "11");
        Assert.Contains("Other Display: Good pick. Now I wait.", p.last);
        // While node 11's line shows, the autosave already holds 12.
        Assert.Equal("12", Episode(p, "positionInFile"));
        Assert.Contains("Other Display: Done waiting.", Clicks(p, 1));
        // During the pause after the click, neither a display nor a speaker is on screen.
        string paused = p.Do("click", "wait 2");
        Assert.DoesNotContain("Display", paused);
        Assert.DoesNotContain("Speaker", paused);
        // The next click reaches dx_second's first line, and the autosave's filename switches to
        // it.
        Assert.Contains("Player Display: Looking good today.", Clicks(p, 1));
        Assert.Equal("dx_second", Episode(p, "filename"));

        // A locale with a decimal comma reads the wait's dotted decimal the same way.
        CultureInfo locale = CultureInfo.CurrentCulture;
        // de-DE uses a decimal comma. The culture is put back in finally even if the assert fails.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Contains("Other Display: Done waiting.", Clicks(Tour("dx_main", "11"), 1));
        }
        finally
        {
            CultureInfo.CurrentCulture = locale;
        }
    }

    [Fact]
    public void PhoneModeReceivesSendsPostsPhotosAndChoicesThenEnds()
    {
        PlayerRun p = Tour("dx_second", "0");
        // Two clicks into dx_second, the phone shows Nora typing; three seconds later her messages
        // and the player's reply with a Send button appear.
        Assert.Contains("Phone Status: Nora is typing...", Clicks(p, 2));
        string received = p.Do("wait 3");
        Assert.Contains("Message Text: Hey, you up?", received);
        Assert.Contains("Message Text: Look what I found.", received);
        Assert.Contains("Phone: Weird! Here is me.", received);
        Assert.Contains("Send: (button)", received);
        Assert.Contains("Photo: image locker_note", p.Do("wait 1"));
        // Send posts the reply and the male save's mirror selfie, and a thought follows.
        string sent = p.Do("press Send", "wait 1");
        Assert.Contains("Message Text: Weird! Here is me.", sent);
        Assert.Contains("Photo: image mirror_selfie_male", sent);
        Assert.Contains("Thought Display: Who wrote that note?", sent);
        string asked = p.Do("click", "wait 1");
        Assert.Contains("Message Text: Coming over later?", asked);
        Assert.Contains("Label: Sure, at six!", asked);
        // A phone reply also needs two presses: the first highlights, the second confirms.
        string answered = p.Do("press Choice 1", "press Choice 1", "wait 1");
        Assert.Contains("Message Text: Sure, at six!", answered);
        // Each phone message is saved as content|,|speaker|,|type.
        Assert.Contains("Sure, at six!|,|player|,|text", Episode(p, "phoneMessages"));
        // Three seconds later the phone closes and the saved display mode returns to normal.
        string closed = p.Do("wait 3");
        Assert.DoesNotContain("Message Text", closed);
        Assert.Equal("normal", Episode(p, "displayMode"));
    }

    [Fact]
    public void LeavingAndComingBackRestoresTheSceneAndThePhone()
    {
        PlayerRun p = Tour("dx_main", "4", "<speaker>nora</speaker><speakerMood>happy</speakerMood><background>backgrounds/classroom</background>"
            + "<backgroundCharacters>abby|400|-205</backgroundCharacters>", in_scene: "MainMenu");
        // One click moves past node 4, and Home leaves with the autosave at node 5.
        p.Do("press Continue", "click", "press Home");
        Assert.Equal("5", Episode(p, "positionInFile"));
        // Node 5 has no character tag, so the speaker shown is the one the save restored.
        string back = p.Do("press Continue");
        Assert.Contains("Background: image classroom", back);
        Assert.Contains("abby_bgCharacter: image standing", back);
        Assert.Contains("Speaker Name: Nora", back);
        Assert.Contains("Other Display: Unset means empty.", back);

        // Saved phone messages are joined by |||. On return, both saved messages are replayed
        // along with the reply and photo sent before leaving.
        PlayerRun phone = Tour("dx_second", "4", "<speaker>player</speaker><background>backgrounds/mirror_male</background>"
            + "<phoneMessages>Hey, you up?|,|nora|,|text|||locker_note|,|nora|,|photo</phoneMessages>", in_mode: "phone", in_scene: "MainMenu");
        phone.Do("press Continue", "wait 1", "press Send", "wait 2", "press Home");
        string again = phone.Do("press Continue");
        Assert.Contains("Background: image mirror_male", again);
        Assert.Contains("Phone: Weird! Here is me.", again);
        Assert.Contains("Message Text: Hey, you up?", again);
        Assert.Contains("Photo: image locker_note", again);
        Assert.Contains("Message Text: Weird! Here is me.", again);
        Assert.Contains("Photo: image mirror_selfie_male", again);
    }

    [Fact]
    public void AChoiceIsHighlightedByTheFirstTapAndConfirmedByTheSecond()
    {
        PlayerRun p = Tour("dx_main", "0");
        // Nine clicks from node 0 reach a prompt with two choices, so there is no Choice 3.
        Assert.Contains("Choice 2: (off)", Clicks(p, 9));
        // Select with nothing highlighted confirms nothing: the choices stay and no confirm sound
        // plays.
        string none = p.Do("press Select");
        Assert.Contains("Label: Rest in the library", none);
        Assert.DoesNotContain("confirm_choice", none);
        Assert.Contains("nothing named 'Choice 3' is on screen", p.Do("press Choice 3"));
        Assert.Contains("Choice 1: (on)", p.Do("press Choice 1"));
        // A second tap on the highlighted choice confirms it, playing confirm_choice and going to
        // its node.
        string confirmed = p.Do("press Choice 1");
        Assert.Contains("SFX: plays confirm_choice", confirmed);
        Assert.Contains("Other Display: Quiet time it is.", confirmed);
    }

    [Fact]
    public void AScriptThatCannotBeLoadedAlertsAndReturnsToTheMainMenu()
    {
        // The save names a script that cannot be loaded, so the game raises an alert whose button
        // leads to MainMenu.
        PlayerRun p = Tour("dx_missing", "0");
        Assert.Contains("Alert Message: Could not load the script graphics/dx_missing.", p.last);
        Assert.Contains("Alert Button Title: Main Menu", p.last);
        Assert.Contains("== MainMenu", p.Do("press Alert Button"));
    }

    [Fact]
    public void AnUnknownIfOperatorIsLoggedAndTheStoryStopsThere()
    {
        // No shipped script uses another operator, so one goes into the script the parser holds,
        // just before its next tag.
        PlayerRun p = Tour("dx_main", "12");
        XmlElement node = (XmlElement)p.Member("XMLStoryParser", "currentNode");
        XmlDocumentFragment unknown = node.OwnerDocument.CreateDocumentFragment();
        unknown.InnerXml = "<ifblock><cond><key>demo_pick</key><op>greater</op><value>rest</value></cond><iftrue><next>4</next></iftrue></ifblock>";
        // Inserting before the child at currentNodeIndex puts the fragment where the parser reads
        // its next tag, so the next click runs it.
        node.InsertBefore(unknown, node.ChildNodes[(int)p.Member("XMLStoryParser", "currentNodeIndex")]);
        Assert.Contains("log: error: ERROR: Unrecognized conditional operator greater", Clicks(p, 1));
        Assert.Contains("Other Display: Good pick. Now I wait.", Clicks(p, 2));
    }
}
