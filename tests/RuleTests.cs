// The rules that need no scene, run against the game's classes directly: settings, save slots,
// Configuration's names and numbers, XmlUtils and the story parser.
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The collection attribute puts every test class marked "game statics" into one xUnit collection,
/// so these tests never run in parallel with each other. They all change shared static state:
/// Application.persistentDataPath, AppSettings and SaveFile.
/// </summary>
[Collection("game statics")]
public class RuleTests
{
    /// <summary>
    /// Points the game's data folder at a new, empty temporary directory, so each test starts with
    /// no settings and no saves. It returns that path with a trailing slash, so a file name can be
    /// appended directly.
    /// </summary>
    static string FreshData()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory("rules-").FullName;
        return Application.persistentDataPath + "/";
    }

    /// <summary>
    /// Builds a settings.xml body from the given data version, mute flag and save slot.
    /// episodeTwoUnlocked is always written as True, so a test can see whether a reset cleared it.
    /// </summary>
    static string Settings(string in_version, string in_mute, string in_slot)
    {
        return "<settings><dataVersion>" + in_version + "</dataVersion><mute>" + in_mute + "</mute><currentSaveSlot>" + in_slot
            + "</currentSaveSlot><episodeTwoUnlocked>True</episodeTwoUnlocked></settings>";
    }

    [Fact]
    public void SettingsLoadWhenTheVersionMatchesAndResetOtherwise()
    {
        string data = FreshData();
        // The current GAME_DATA_VERSION makes LoadOrReset keep the stored values, and it leaves
        // the slot's save file in place.
        File.WriteAllText(data + "settings.xml", Settings(Configuration.GAME_DATA_VERSION, "True", "2"));
        File.WriteAllText(data + "1_usersave.xml", "<autosave/>");
        AppSettings.LoadOrReset();
        Assert.True(AppSettings.Mute);
        Assert.Equal(2, AppSettings.SaveSlot);
        Assert.True(AppSettings.EpisodeTwoUnlocked);
        Assert.True(File.Exists(data + "1_usersave.xml"));

        // Any other version string makes LoadOrReset treat the data as stale. The asserts below
        // require mute, slot and the episode-two flag back at defaults, the slot file deleted, and
        // settings rewritten with the current version.
        File.WriteAllText(data + "settings.xml", Settings("2017.01.01-am", "True", "2"));
        AppSettings.LoadOrReset();
        Assert.False(AppSettings.Mute);
        Assert.Equal(0, AppSettings.SaveSlot);
        Assert.False(AppSettings.EpisodeTwoUnlocked);
        Assert.False(File.Exists(data + "1_usersave.xml"));
        Assert.Contains("<dataVersion>" + Configuration.GAME_DATA_VERSION + "</dataVersion>", File.ReadAllText(data + "settings.xml"));
    }

    [Fact]
    public void MissingSettingsAreWrittenWithDefaultsAndWipeTheSlots()
    {
        string data = FreshData();
        // With no settings.xml at all, the existing autosave is still deleted and a settings file
        // with defaults is written.
        File.WriteAllText(data + "0_autosave.xml", "<autosave/>");
        AppSettings.LoadOrReset();
        Assert.False(File.Exists(data + "0_autosave.xml"));
        XmlDocument settings = new XmlDocument();
        settings.Load(data + "settings.xml");
        Assert.Equal("False", settings.DocumentElement["mute"].InnerText);
        Assert.Equal("0", settings.DocumentElement["currentSaveSlot"].InnerText);
    }

    [Fact]
    public void ASaveSlotRoundTripsAndTheAutosaveIsPreferred()
    {
        // Only the side effect on persistentDataPath is used here. Reset and EraseSaveSlot(0) then
        // clear what earlier tests left in the statics.
        FreshData();
        AppSettings.Reset();
        SaveFile.EraseSaveSlot(0);
        SaveFile.BaseURL = "episode3";
        SaveFile.Filename = "d1_00_variables";
        SaveFile.PlayerName = "Ann";
        SaveFile.Pronoun = Pronouns.THEY;
        SaveFile.Speaker = "nora";
        SaveFile.variables["ep3_d1_dateromance"] = "colin";
        SaveFile.BackgroundCharacters.Add("abby|400|-205");
        // The first message carries a colour tag, and the load below expects plain "Hi there"
        // back, so the tag is stripped on the way through the save.
        SaveFile.AddPhoneMessage("Hi<color=#00000000> there</color>", "nora", "text");
        SaveFile.AddPhoneMessage("locker_note", "player", "photo");
        SaveFile.SaveToSlot();
        // PositionInFile was never set before saving, so the load must bring back "0" and not this
        // "7".
        SaveFile.PositionInFile = "7";

        // Erasing slot 1 must leave the current slot (0 after Reset, as the settings test shows)
        // loadable.
        SaveFile.EraseSaveSlot(1);
        SaveFile.LoadUserSave();
        Assert.Equal("Ann", SaveFile.PlayerName);
        Assert.Equal(Pronouns.THEY, SaveFile.Pronoun);
        Assert.Equal("episode3", SaveFile.BaseURL);
        Assert.Equal("0", SaveFile.PositionInFile);
        Assert.Equal("nora", SaveFile.Speaker);
        Assert.Equal("colin", SaveFile.variables["ep3_d1_dateromance"]);
        Assert.Equal(new[] { "abby|400|-205" }, SaveFile.BackgroundCharacters);
        Assert.Collection(SaveFile.GetPhoneMessages(),
            m => Assert.Equal(("Hi there", "nora", "text"), (m.messageContents, m.speaker, m.messageType)),
            m => Assert.Equal(("locker_note", "player", "photo"), (m.messageContents, m.speaker, m.messageType)));
        // PreviewFromFile(0, true) reports "colin" as dating, which is the value of
        // ep3_d1_dateromance set above.
        Assert.Equal("colin", SaveFile.PreviewFromFile(0, true).dating);

        SaveFile.PositionInFile = "9";
        // While 0_autosave.xml exists, this load yields the "9" just set. Once that file is
        // deleted, the next call falls back to the user save's "0".
        SaveFile.LoadAutoOrUserSave();
        Assert.Equal("9", SaveFile.PositionInFile);
        File.Delete(Application.persistentDataPath + "/0_autosave.xml");
        SaveFile.LoadAutoOrUserSave();
        Assert.Equal("0", SaveFile.PositionInFile);
        // Nothing was saved to slot 2, so its preview is null.
        Assert.Null(SaveFile.PreviewFromFile(2, false));
    }

    [Fact]
    public void EpisodeNamesAndNumbers()
    {
        // The lookup ignores the capital E, so "Episode3" gives 3. The test-script folder
        // "graphics" maps to 1.
        Assert.Equal(3, Configuration.NumberForEpisode("Episode3"));
        Assert.Equal(1, Configuration.NumberForEpisode("graphics"));
        Assert.Equal(4, Configuration.GetEpisodeNumberFromBaseURL(Configuration.BaseURLForEpisode(4)));
        // A base URL with no parsable number gives 0.
        Assert.Equal(0, Configuration.GetEpisodeNumberFromBaseURL("episodeX"));
        Assert.Equal("completedEpisode3", Configuration.KeyForCompleteEpisode(3));
        Assert.Equal("d1_00_transwake", Configuration.FilenameForEpisode(4));
        // Out-of-range lookups return string.Empty rather than null, both here and for
        // PurchasableItemForEpisode(9).
        Assert.Equal(string.Empty, Configuration.FilenameForEpisode(10));
        // The flag picks a discounted key, but only episode two has one: for episode 3 the same
        // call returns the plain chapterThreeUnlocked.
        Assert.Equal("chapterTwoDiscountedUnlocked", Configuration.PurchasableItemForEpisode(2, true));
        Assert.Equal("chapterThreeUnlocked", Configuration.PurchasableItemForEpisode(3, true));
        Assert.Equal(string.Empty, Configuration.PurchasableItemForEpisode(9));
        Assert.True(Configuration.IsSoundFileSFX("Click"));
        // A null name is simply not music; the call does not throw.
        Assert.False(Configuration.IsSoundFileMusic(null));
        Assert.Equal(-200, Configuration.GetYPositionOfBackgroundCharacter("Nora"));
        // An unknown speaker's label colour is Color.grey.
        Assert.Equal(Color.grey, Configuration.LabelColorForSpeaker("stranger"));
        Assert.True(Configuration.IsEpisodeAlwaysPlayable(1) && !Configuration.IsEpisodeAlwaysPlayable(2));
    }

    [Fact]
    public void XmlValues()
    {
        XmlDocument doc = new XmlDocument();
        // The document pins each getter's parsing: a number, a non-number, upper-case TRUE, a
        // value with a leading space, a comma list and an ISO date.
        doc.LoadXml("<r><n>7</n><bad>x</bad><yes>TRUE</yes><spaced> true</spaced><list>a, b</list><when>2020-01-02</when></r>");
        XmlElement root = doc.DocumentElement;
        Assert.Equal(7, XmlUtils.GetIntValue(root, "n"));
        // GetIntValue gives 0 for unparsable text but -1 for a missing element, so a caller can
        // tell the two apart.
        Assert.Equal(0, XmlUtils.GetIntValue(root, "bad"));
        Assert.Equal(-1, XmlUtils.GetIntValue(root, "missing"));
        Assert.True(XmlUtils.GetBooleanValue(root, "yes"));
        // Case is ignored but surrounding space is not, so " true" reads as false.
        Assert.False(XmlUtils.GetBooleanValue(root, "spaced"));
        Assert.Null(XmlUtils.GetStringValue(root, "missing"));
        // The list is split on commas only, so the space after the comma stays on " b".
        Assert.Equal(new[] { "a", " b" }, XmlUtils.GetStringListValue(root, "list"));
        Assert.Equal(new DateTime(2020, 1, 2), XmlUtils.GetDateTimeValue(root, "when"));
        // HandleEmpty maps null, the empty string and the words Empty, NONE and null (in the
        // casings shown) to string.Empty; other text comes back unchanged.
        foreach (string empty in new[] { null, "", "Empty", "NONE", "null" })
        {
            Assert.Equal(string.Empty, XmlUtils.HandleEmpty(empty));
        }
        Assert.Equal("Kept", XmlUtils.HandleEmpty("Kept"));
        Assert.Equal("flower", XmlUtils.CreateNode(doc, "flower").Name);
    }

    [Fact]
    public void TheStoryParserWalksNodesAndSwapsTheNameAndPronounTags()
    {
        FreshData();
        SaveFile.EraseSaveSlot(AppSettings.SaveSlot);
        // The ampersand in the name checks that swapping in the name tag escapes it as &amp; in
        // the XML.
        SaveFile.PlayerName = "A&B";
        SaveFile.Pronoun = Pronouns.HE;
        XMLStoryParser parser = new GameObject("parser").AddComponent<XMLStoryParser>();
        parser.LoadFile("graphics/dx_main");
        Assert.True(parser.IsNode("0"));
        // IsNode searches only the loaded file, and dx_second is a separate script.
        Assert.False(parser.IsNode("dx_second"));
        Assert.Null(parser.GetNodeByID("nowhere"));
        Assert.Equal("happy", XmlUtils.GetStringValue(parser.GetNodeByID("1"), "emoji"));

        parser.GoToNode("0");
        string all = string.Empty;
        XmlNode tag;
        int count = 0;
        // GetNextTag returns null after the current node's last child, so the loop reads each tag
        // once and count ends equal to the child count.
        while ((tag = parser.GetNextTag()) != null)
        {
            all += tag.OuterXml;
            count++;
        }
        Assert.Equal(count, parser.currentNode.ChildNodes.Count);
        // The name tag becomes the escaped name, and HE turns the her/him/them tag into "him",
        // with no raw tag left.
        Assert.Contains("A&amp;B", all);
        Assert.Contains("him", all);
        Assert.DoesNotContain("herhimthem", all);

        // An unknown id leaves currentNode null instead of keeping node 0.
        parser.GoToNode("nowhere");
        Assert.Null(parser.currentNode);
    }

    [Fact]
    public void UnlocksFollowTheBundleAndEachEpisodesFlag()
    {
        FreshData();
        AppSettings.Reset();
        // After a reset, episode 9 already counts as unlocked while 10 does not, until the bundle
        // flag is set below.
        Assert.True(IAPUtils.GetUnlockStatusForEpisodeNumber(9));
        Assert.False(IAPUtils.GetUnlockStatusForEpisodeNumber(10));
        Assert.False(IAPUtils.GetUnlockStatusForEpisode("chapterThreeUnlocked"));
        Assert.True(IAPUtils.GetUnlockStatusForEpisode("bonusChapter1Unlocked"));
        // The discounted key sets AppSettings.EpisodeTwoUnlocked, which the full-price key also
        // reads, so either purchase unlocks the same episode.
        IAPUtils.SetUnlockStatusForEpisode("chapterTwoDiscountedUnlocked", true);
        Assert.True(AppSettings.EpisodeTwoUnlocked);
        Assert.True(IAPUtils.GetUnlockStatusForEpisode("chapterTwoUnlocked"));
        IAPUtils.SetUnlockStatusForEpisode("bundleUnlocked", true);
        Assert.True(IAPUtils.GetUnlockStatusForEpisodeNumber(10));
        // The bundle flag is written to settings.xml at once.
        Assert.Contains("<bundleUnlocked>True</bundleUnlocked>", File.ReadAllText(Application.persistentDataPath + "/settings.xml"));
    }

    [Fact]
    public void AnEpisodeIsPlayableOnceThePriorOneIsSavedAndComplete()
    {
        FreshData();
        AppSettings.Reset();
        SaveFile.EraseSaveSlot(0);
        // Episode 1 is playable even with an erased slot.
        Assert.True(SaveFile.IsEpisodePlayable(1));
        SaveFile.BaseURL = "episode2";
        Assert.False(SaveFile.IsEpisodePlayable(3));
        // This stores completedEpisode2 as the string "True", because the current BaseURL is
        // episode2. The key matches KeyForCompleteEpisode.
        SaveFile.LogCurrentEpisodeCompleted();
        Assert.Equal("True", SaveFile.variables["completedEpisode2"]);
        Assert.True(SaveFile.IsEpisodePlayable(3));
        // Only the directly prior episode's flag counts, so episode 4 stays locked.
        Assert.False(SaveFile.IsEpisodePlayable(4));
    }

    [Fact]
    public void PronounsNamesAndStringIds()
    {
        // The second argument capitalises the result; a pronoun value the helpers don't know is
        // returned as given.
        Assert.Equal("Them", PronounUtils.ReplaceHerHimThem(Pronouns.THEY, true));
        Assert.Equal("hers", PronounUtils.ReplaceHersHisTheirs(Pronouns.SHE, false));
        Assert.Equal("He", PronounUtils.ReplaceSheHeThey(Pronouns.HE, true));
        Assert.Equal("unknown", PronounUtils.ReplaceSheHeThey("unknown", true));
        // The id drops the apostrophe, the brackets and the quote, so "Don't [go]\"" becomes "Dont
        // go". GetString returns this English text unchanged.
        Assert.Equal("Dont go", StringLocalizer.GetStringIDFromEnglishText("Don't [go]\""));
        Assert.Equal("Hi there", StringLocalizer.GetString("Hi there"));
        // CapitalizeName capitalises each word. CapitalizeWord also lower-cases the rest of the
        // word, so "hELLO" becomes "Hello".
        Assert.Equal("Mary Jane", SharedUtils.CapitalizeName("mary jane"));
        Assert.Equal("Hello", SharedUtils.CapitalizeWord("hELLO"));
    }
}
