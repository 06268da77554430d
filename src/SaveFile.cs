/*
 * Keeps the game's progress in static memory and mirrors it to per-slot XML files. Global data
 * (player name, pronoun, gender presentation, current episode and a string-to-string variables
 * dictionary) sits beside one EpisodeSave per episode base URL, with _episodeSave pointing at the
 * active one. Each slot has an autosave and a user save; loading resets memory and then reads one
 * of them, while most property setters rewrite the autosave as soon as their value changes.
 * Episode properties read null when no episode is active, but most of their setters need one, so
 * BaseURL must be set or a save loaded before they are written.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

public class SaveFile
{
    /// <summary>
    /// Prefers the autosave, which changes keep rewriting, and falls back to the user save only
    /// when no autosave exists for the slot.
    /// </summary>
    public static void LoadAutoOrUserSave()
    {
        string autosavePath = FileUtils.GetApplicationDataPath() + GetAutosaveFilenameForSlot(AppSettings.SaveSlot);
        string filePath = File.Exists(autosavePath) ? autosavePath : FileUtils.GetApplicationDataPath() + GetUserSaveFilenameForSlot(AppSettings.SaveSlot);
        LoadFromFile(filePath);
    }

    public static void LoadAutoSave()
    {
        LoadFromFile(FileUtils.GetApplicationDataPath() + GetAutosaveFilenameForSlot(AppSettings.SaveSlot));
    }

    /// <summary>
    /// After reading, the autosave is rewritten from memory so a later LoadAutoOrUserSave returns
    /// this state; if the user file is missing, memory is left as it was and that is what gets
    /// autosaved.
    /// </summary>
    public static void LoadUserSave()
    {
        LoadFromFile(FileUtils.GetApplicationDataPath() + GetUserSaveFilenameForSlot(AppSettings.SaveSlot));
        if (debug) { DebugUtils.LogGreen("Loading from user file overwrites autosave", true); }
        Autosave();
    }

    private static void LoadFromFile(string in_filePath)
    {
        // A missing file leaves memory untouched; no reset happens in that case.
        if (!File.Exists(in_filePath))
        {
            return;
        }
        // Reset comes first so values from an earlier slot, or episodes absent from this file, do
        // not survive the load.
        ResetGameDataInMemory();

        XmlDocument doc = new XmlDocument();
        // With no resolver, external DTDs or entities referenced by the file are not fetched.
        doc.XmlResolver = null;
        doc.Load(in_filePath);

        _playerName = XmlUtils.GetStringValue(doc.DocumentElement, "player");
        _pronoun = XmlUtils.GetStringValue(doc.DocumentElement, "pronoun");
        _genderPresentation = XmlUtils.GetStringValue(doc.DocumentElement, "gender");
        _currentEpisode = XmlUtils.GetStringValue(doc.DocumentElement, "currentEpisode");
        // The dating and timestamp nodes written by SaveToFile are not read back here; Dating is
        // recomputed from variables and PreviewFromFile reads both.
        StringToVariables(doc, ref variables);

        XmlNodeList episodes = doc.GetElementsByTagName("episode");
        foreach (XmlNode episode in episodes)
        {
            EpisodeSave save = new EpisodeSave();
            save.LoadFromXML(episode);
            // A later element with the same baseURL replaces an earlier one; if none matches
            // currentEpisode, _episodeSave stays null from the reset.
            EPISODE_SAVES[save.baseURL] = save;

            if (_currentEpisode == save.baseURL)
            {
                _episodeSave = save;
            }
        }
    }

    public static void Autosave()
    {
        SaveToFile(FileUtils.GetApplicationDataPath() + GetAutosaveFilenameForSlot(AppSettings.SaveSlot));
    }

    /// <summary>
    /// Writes the same state to both files of the slot so the user save and the autosave agree.
    /// </summary>
    public static void SaveToSlot()
    {
        SaveToFile(FileUtils.GetApplicationDataPath() + GetUserSaveFilenameForSlot(AppSettings.SaveSlot));
        SaveToFile(FileUtils.GetApplicationDataPath() + GetAutosaveFilenameForSlot(AppSettings.SaveSlot));
    }

    private static void SaveToFile(string in_filePath)
    {
        // Nothing is written while either flag is set, but the in-memory changes made by callers
        // still stand.
        if (DebugSettings.DisableSaving || suppressSaveDuringLoad)
        {
            if (debug) { DebugUtils.LogRed("Saving is disabled", true); }
            return;
        }
        XmlDocument saveData = new XmlDocument();

        //Node must be created before it can be populated
        saveData.AppendChild(XmlUtils.CreateNode(saveData, AUTOSAVE_FILENAME, string.Empty));

        //Populate global data
        saveData.DocumentElement.AppendChild(XmlUtils.CreateNode(saveData, "player", PlayerName));
        saveData.DocumentElement.AppendChild(XmlUtils.CreateNode(saveData, "pronoun", Pronoun));
        saveData.DocumentElement.AppendChild(XmlUtils.CreateNode(saveData, "gender", GenderPresentation));
        saveData.DocumentElement.AppendChild(XmlUtils.CreateNode(saveData, "currentEpisode", _currentEpisode));
        // Dating is computed from variables at save time and stored only so PreviewFromFile can
        // show it without loading the whole save.
        saveData.DocumentElement.AppendChild(XmlUtils.CreateNode(saveData, "dating", Dating));

        // Invariant culture keeps the timestamp text independent of the device's regional format;
        // it is only read back for display by the preview.
        string timestamp = System.DateTime.Now.ToString(CultureInfo.InvariantCulture);
        saveData.DocumentElement.AppendChild(XmlUtils.CreateNode(saveData, "timestamp", timestamp));

        //Populate variables
        string variableString = VariablesToString(variables);
        saveData.DocumentElement.AppendChild(XmlUtils.CreateNode(saveData, "variables", variableString));

        //Populate episode-specific data
        foreach (string episodeKey in EPISODE_SAVES.Keys)
        {
            // Each EpisodeSave adds its own nodes to the shared document, so every episode visited
            // or loaded is saved, not just the active one.
            EPISODE_SAVES[episodeKey].SaveToXML(saveData);
        }

        //Perform save
        saveData.Save(in_filePath);
    }

    /*
     * Slot Management
     */

    public static string GetAutosaveFilenameForSlot(int in_slot)
    {
        // Slot 2 gives "2_autosave.xml"; callers append it directly to the application data path.
        return in_slot + "_autosave.xml";
    }

    public static string GetUserSaveFilenameForSlot(int in_slot)
    {
        return in_slot + "_usersave.xml";
    }

    public static void EraseAllSaveSlots()
    {
        // Slots run from 0 to Configuration.NUMBER_OF_SLOTS - 1.
        for (int i = 0; i < Configuration.NUMBER_OF_SLOTS; i++)
        {
            EraseSaveSlot(i);
        }
    }

    public static void EraseSaveSlot(int in_slot)
    {
        // File.Delete does not throw when a file is absent, so a slot holding only one of its two
        // files still has that file removed.
        File.Delete(FileUtils.GetApplicationDataPath() + GetAutosaveFilenameForSlot(in_slot));
        File.Delete(FileUtils.GetApplicationDataPath() + GetUserSaveFilenameForSlot(in_slot));
        // Memory is reset only when the erased slot is the active one.
        if (AppSettings.SaveSlot == in_slot)
        {
            ResetGameDataInMemory();
        }
    }

    /// <summary>
    /// Assigns the backing fields rather than the properties, so clearing triggers no autosave and
    /// does not recreate the erased files.
    /// </summary>
    private static void ResetGameDataInMemory()
    {
        _playerName = "Sasse";
        _pronoun = Pronouns.SHE;
        _genderPresentation = Genders.FEMALE;
        _currentEpisode = string.Empty;
        variables.Clear();

        _episodeSave = null;
        EPISODE_SAVES.Clear();
    }

    /// <summary>
    /// Rewinds the active episode through the property setters, each of which autosaves when its
    /// value changes; it needs an active episode because the Filename setter dereferences it.
    /// </summary>
    public static void ResetEpisode()
    {
        int number = Configuration.GetEpisodeNumberFromBaseURL(BaseURL);
        Filename = Configuration.FilenameForEpisode(number);
        PositionInFile = "0";
        DisplayMode = DisplayModes.NORMAL;
        Background = "backgrounds/bedroom_night";
        // Cleared in place on the episode's list, which does not autosave by itself; the change
        // reaches disk with the next save, such as the CurrentMusic one if the music was not
        // already "none".
        BackgroundCharacters.Clear();
        CurrentMusic = "none";
    }

    /// <summary>
    /// Add a message to the phone log for the current episode
    /// </summary>
    public static void AddPhoneMessage(string in_message, string in_speaker, string in_type)
    {
        // While suppressSaveDuringLoad is set the message is not added to the log at all, not
        // merely left unsaved.
        if (suppressSaveDuringLoad) { return; }
        PhoneMessageSave save = new PhoneMessageSave();
        save.messageType = in_type;
        // Stored contents have the color tags removed, and that is the text RemovePhoneMessage
        // compares against.
        save.messageContents = CleanStringForSaving(in_message);
        save.speaker = in_speaker;

        // Needs an active episode; each added message writes the autosave.
        _episodeSave.phoneMessages.Add(save);
        Autosave();
    }

    public static void RemovePhoneMessage(string in_message)
    {
        for (int i = 0; i < _episodeSave.phoneMessages.Count; i++)
        {
            // Matches when the stored contents occur anywhere inside in_message, e.g. a stored
            // "see you" is removed by "<b>see you</b>"; every match is removed, not only the
            // first.
            if (in_message.Contains(_episodeSave.phoneMessages[i].messageContents))
            {
                _episodeSave.phoneMessages.Remove(_episodeSave.phoneMessages[i]);
                // Steps back after a removal so the element that shifted into index i is checked.
                i--;
            }
        }

        Autosave();
    }

    public static List<PhoneMessageSave> GetPhoneMessages()
    {
        // Returns a new list, so adding to or removing from it does not change the episode's log.
        List<PhoneMessageSave> messageSaves = new List<PhoneMessageSave>();
        foreach (PhoneMessageSave save in _episodeSave.phoneMessages)
        {
            messageSaves.Add(save);
        }
        return messageSaves;
    }

    /// <summary>
    /// Add a class variable when the chapter ends to let the game know it's complete
    /// </summary>
    public static void LogCurrentEpisodeCompleted()
    {
        // Stores the string "True" under the episode's completion key; it does not autosave, so
        // the flag reaches disk with the next save.
        int number = Configuration.GetEpisodeNumberFromBaseURL(BaseURL);
        string key = Configuration.KeyForCompleteEpisode(number);
        if (variables.ContainsKey(key))
        {
            variables[key] = true.ToString();
        }
        else
        {
            variables.Add(key, true.ToString());
        }
    }

    //Variable Save

    private static void StringToVariables(XmlDocument in_document, ref Dictionary<string, string> in_variables)
    {
        // Clears first so keys absent from the file do not linger from earlier play.
        in_variables.Clear();
        string variableString = XmlUtils.GetStringValue(in_document.DocumentElement, "variables");
        if (variableString.Length > 0)
        {
            // Pairs are joined by "|" with key and value split by ",", e.g. "a,1|b,2" gives a =
            // "1" and b = "2".
            string[] variablePairs = variableString.Split(new string[] { "|" }, System.StringSplitOptions.None);
            foreach (string pair in variablePairs)
            {
                string[] keyVal = pair.Split(new string[] { "," }, System.StringSplitOptions.None);
                // Only the first two comma-separated parts of a pair are used, and a key repeated
                // in the string keeps its last value.
                in_variables[keyVal[0]] = keyVal[1];
            }
        }
    }

    /// <summary>
    /// Builds the format StringToVariables reads, in dictionary enumeration order, e.g. {a:"1",
    /// b:"2"} becomes "a,1|b,2"; no variables gives an empty string, which the loader skips.
    /// </summary>
    private static string VariablesToString(Dictionary<string, string> in_variables)
    {
        string output = string.Empty;
        foreach (string key in in_variables.Keys)
        {
            if (output != string.Empty)
            {
                output += "|" + key + "," + in_variables[key];
            }
            else
            {
                output += key + "," + in_variables[key];
            }
        }
        return output;
    }

    // Global Values

    public static string PlayerName
    {
        get
        {
            return _playerName;
        }
        // This and the other global setters autosave only when the value actually changes, so
        // assigning the same value writes no file.
        set
        {
            if (_playerName != value)
            {
                _playerName = value;
                Autosave();
            }
        }
    }

    public static string Pronoun
    {
        get
        {
            return _pronoun;
        }
        set
        {
            if (_pronoun != value)
            {
                _pronoun = value;
                Autosave();
            }
        }
    }

    public static string GenderPresentation
    {
        get
        {
            return _genderPresentation;
        }
        set
        {
            if (_genderPresentation != value)
            {
                _genderPresentation = value;
                Autosave();
            }
        }
    }

    public static string Dating
    {
        get
        {
            string dating = string.Empty;
            // Episodes 1 and 2 give no partner, episode 3 reads the episode-3 romance choice, and
            // any other number reads the episode-4 date choice; a missing variable yields an empty
            // string.
            int episodeNumber = Configuration.NumberForEpisode(CurrentEpisode);
            switch (episodeNumber)
            {
                case 1:
                case 2:
                    dating = string.Empty;
                    break;
                case 3:
                    if (variables.ContainsKey("ep3_d1_dateromance"))
                    {
                        dating = variables["ep3_d1_dateromance"];
                    }
                    break;
                default:
                    if (variables.ContainsKey("ep4_d1_date"))
                    {
                        dating = variables["ep4_d1_date"];
                    }
                    break;
            }
            return dating;
        }
    }

    public static string CurrentEpisode
    {
        get
        {
            return _currentEpisode;
        }
        set
        {
            if (_currentEpisode != value)
            {
                _currentEpisode = value;
                Autosave();
            }
        }
    }


    // Episode Values

    public static string BaseURL
    {
        // Null when no episode is active, as the other episode getters also return then.
        get
        {
            return _episodeSave == null ? null : _episodeSave.baseURL;
        }
        // Selects or creates the EpisodeSave for this base URL and makes it current, autosaving
        // even when it was already active; a null value throws from the dictionary lookup.
        set
        {
            if (EPISODE_SAVES.ContainsKey(value))
            {
                _episodeSave = EPISODE_SAVES[value];
            }
            else
            {
                _episodeSave = new EpisodeSave();
                _episodeSave.baseURL = value;
                EPISODE_SAVES.Add(value, _episodeSave);
            }
            // The backing field is set directly so the CurrentEpisode setter does not add a second
            // autosave to the one below.
            _currentEpisode = _episodeSave.baseURL;

            Autosave();
        }
    }

    public static string Filename
    {
        get
        {
            return _episodeSave == null ? null : _episodeSave.filename;
        }
        // Dereferences _episodeSave, so assigning with no active episode throws; the same holds
        // for the setters below except CurrentMusic.
        set
        {
            if (_episodeSave.filename != value)
            {
                _episodeSave.filename = value;
                Autosave();
            }
        }
    }

    public static string PositionInFile
    {
        get
        {
            return _episodeSave == null ? null : _episodeSave.positionInFile;
        }
        set
        {
            if (_episodeSave.positionInFile != value)
            {
                _episodeSave.positionInFile = value;
                Autosave();
            }
        }
    }

    public static string Language
    {
        get
        {
            return _episodeSave == null ? null : _episodeSave.language;
        }
        set
        {
            if (_episodeSave.language != value)
            {
                _episodeSave.language = value;
                Autosave();
            }
        }
    }

    public static string Speaker
    {
        get
        {
            return _episodeSave == null ? null : _episodeSave.speaker;
        }
        set
        {
            if (_episodeSave.speaker != value)
            {
                _episodeSave.speaker = value;
                Autosave();
            }
        }
    }

    public static string CurrentMusic
    {
        get
        {
            // Reports "none" rather than null when no episode is active.
            return _episodeSave == null ? "none" : _episodeSave.currentMusic;
        }
        set
        {
            if (_episodeSave != null && _episodeSave.currentMusic != value)
            {
                // Null or empty is stored as "none"; the change check compares the raw value
                // first, so assigning empty while "none" is stored writes "none" again and
                // autosaves.
                _episodeSave.currentMusic = string.IsNullOrEmpty(value) ? "none" : value;
                Autosave();
            }
        }
    }

    public static string SpeakerMood
    {
        get
        {
            return _episodeSave == null ? null : _episodeSave.speakerMood;
        }
        set
        {
            if (_episodeSave.speakerMood != value)
            {
                _episodeSave.speakerMood = value;
                Autosave();
            }
        }
    }

    public static string SpeakerNickname
    {
        get
        {
            return _episodeSave == null ? null : _episodeSave.speakerNickname;
        }
        set
        {
            if (_episodeSave.speakerNickname != value)
            {
                _episodeSave.speakerNickname = value;
                Autosave();
            }
        }
    }

    public static string DisplayMode
    {
        get
        {
            return _episodeSave == null ? null : _episodeSave.displayMode;
        }
        set
        {
            if (_episodeSave.displayMode != value)
            {
                _episodeSave.displayMode = value;
                Autosave();
            }
        }
    }

    public static string Background
    {
        get
        {
            return _episodeSave == null ? null : _episodeSave.background;
        }
        set
        {
            if (_episodeSave.background != value)
            {
                _episodeSave.background = value;
                Autosave();
            }
        }
    }

    public static List<string> BackgroundCharacters
    {
        get
        {
            return _episodeSave == null ? null : _episodeSave.backgroundCharacters;
        }
        // Replaces the list and autosaves with no change check; edits made to the list returned by
        // the getter are written only by a later save.
        set
        {
            _episodeSave.backgroundCharacters = value;
            Autosave();
        }
    }


    /*
     * Data
     */

    private static readonly Dictionary<string, EpisodeSave> EPISODE_SAVES = new Dictionary<string, EpisodeSave>();

    //Global information
    private static string _playerName = "Sasse";
    private static string _pronoun = Pronouns.SHE;
    private static string _genderPresentation = Genders.FEMALE;
    private static string _currentEpisode = string.Empty;
    /// <summary>
    /// Public, so other classes edit it directly; such edits reach disk only with the next save.
    /// </summary>
    public static Dictionary<string, string> variables = new Dictionary<string, string>();

    //Local episode information - all game data is stored here and we track the current one
    private static EpisodeSave _episodeSave;

    //Constants
    private const string AUTOSAVE_FILENAME = "autosave";
    private const string USERSAVE_FILENAME = "usersave";
    private const string EXTENSION = ".xml";

    /// <summary>
    /// Turns on the colored log lines in LoadUserSave and SaveToFile.
    /// </summary>
    public static bool debug = false;

    /// <summary>
    /// While true, SaveToFile writes nothing and AddPhoneMessage drops messages.
    /// </summary>
    public static bool suppressSaveDuringLoad = false;

    /// <summary>
    /// Clean up Tags that are added to display (eg. ValidateString)
    /// </summary>
    private static string CleanStringForSaving(string in_message)
    {
        // Removes every "<color=#00000000>" opening tag and every "</color>", e.g.
        // "<color=#00000000>ab</color>c" becomes "abc"; other color opening tags are kept.
        return in_message.Replace("<color=#00000000>", string.Empty).Replace("</color>", string.Empty);
    }

    /// <summary>
    /// True if either file of the slot exists, matching the fallback LoadAutoOrUserSave uses.
    /// </summary>
    public static bool SaveExistsForSlot(int in_saveSlot)
    {
        string savePath = FileUtils.GetApplicationDataPath() + GetUserSaveFilenameForSlot(in_saveSlot);
        string autoPath = FileUtils.GetApplicationDataPath() + GetAutosaveFilenameForSlot(in_saveSlot);
        return File.Exists(savePath) || File.Exists(autoPath);
    }

    /// <summary>
    /// Apart from always-playable episodes, an episode needs a save record for the previous episode
    /// and that episode's completion key present; only presence is checked, e.g. episode 4 needs
    /// both for episode 3.
    /// </summary>
    public static bool IsEpisodePlayable(int in_selectedEpisode)
    {
        return Configuration.IsEpisodeAlwaysPlayable(in_selectedEpisode) ||
            (EPISODE_SAVES.ContainsKey(Configuration.BaseURLForEpisode(in_selectedEpisode - 1)) &&
            variables.ContainsKey(Configuration.KeyForCompleteEpisode(in_selectedEpisode - 1)));
    }

    public static SaveMetadata PreviewFromFile(int in_saveSlot, bool in_checkUser)
    {
        SaveMetadata data = null;
        string path = FileUtils.GetApplicationDataPath() + (in_checkUser ? GetUserSaveFilenameForSlot(in_saveSlot) : GetAutosaveFilenameForSlot(in_saveSlot));
        // Reads into a separate document without touching in-memory game data; returns null when
        // the file is absent.
        if (File.Exists(path))
        {
            data = new SaveMetadata();
            XmlDocument saveData = new XmlDocument();
            saveData.XmlResolver = null;
            saveData.Load(path);

            data.playerName = XmlUtils.GetStringValue(saveData.DocumentElement, "player");
            // Turns a stored value like "episode3" into "Episode 3" for display.
            data.episode = XmlUtils.GetStringValue(saveData.DocumentElement, "currentEpisode").Replace("episode", "Episode ");
            data.dating = XmlUtils.GetStringValue(saveData.DocumentElement, "dating");
            data.timestamp = XmlUtils.GetStringValue(saveData.DocumentElement, "timestamp");
        }
        return data;
    }
}
