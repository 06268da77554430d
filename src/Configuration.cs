/*
 * Holds the game's fixed content tables and the lookups over them. Episode numbers 1 to 9 map to
 * script filenames, preview textures, captions, prices and store product ids. Speaker names map to
 * label colours and vertical offsets, and sound names are sorted into music or effects. Name-based
 * lookups lowercase their input and turn null into an empty string, so unknown or missing names
 * fall back to grey, 0 or false instead of throwing. EPISODE_PRICES is the only table that changes
 * at run time: GetPriceForEpisode returns its placeholder until UpdatePriceForEpisode overwrites
 * it. Episode numbers and "episode<number>" strings are converted in both directions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All configurable content.
/// </summary>
public class Configuration {
    //  Data version must be ever incrementing.  Data version "yyyy.M.d-#.hmm" where "hmm" is pm/am and "#" is 1 for build 1,2 for build 2, etc.
    //  Remember to update the store page too.
    public const string GAME_DATA_VERSION = "2017.11.29-pm";

    // Serialized keys
    private const string EPISODE_PREFIX = "episode";
    private const string COMPLETED_PREFIX = "completedEpisode";
    /// <summary>
    /// Fallback episode number returned by both parsers when they are given an empty string or, in
    /// NumberForEpisode, a name without the prefix.
    /// </summary>
    private const int EPISODE_DEFAULT_INDEX = 1;

    // Demoing Settings
    public const int MINUTES_PER_DEMO_PLAY = 10;

    // Transitions
    public const float BACKGROUND_CROSSFADE_TIME = 0.5f;

    // Defaults
    public const string DEFAULT_NAME = "Bruno32";
    public const string DEFAULT_PRONOUN = "sheHerHers";
    public const string DEFAULT_GENDER = "female";

    // Special character prefabs
    public const string PHONE_MESSAGE_SENT_PREFAB = "PhoneMessageSent";
    public const string PHONE_MESSAGE_RECEIVED_PREFAB = "PhoneMessageReceived";
    public const string PHONE_IMAGE_SENT_PREFAB = "PhoneImageSent";
    public const string PHONE_IMAGE_RECEIVED_PREFAB = "PhoneImageReceived";

    // Preview textures
    private static readonly Dictionary<int, string> EPISODE_PREVIEW_TEXTURE = new Dictionary<int, string>() {
        {1, "backgrounds/locker_opened"},
        {2, "backgrounds/notebook_hanna_closed"},
        {3, "backgrounds/school_poster"},
        {4, "backgrounds/classroom_frog_book"},
        {5, "backgrounds/outside_em"},
        {6, "backgrounds/school_board"},
        {7, "backgrounds/pres_guidance_day"},
        {8, "backgrounds/outside_protest1"},
        {9, "backgrounds/instapic_marcelbeach"}
    };
    /// <summary>
    /// Keyed by the same episode numbers 1 to 9 as the preview and caption tables, so
    /// LAST_EPISODE_NUMBER and NUMBER_OF_EPISODES have to stay in step with these keys.
    /// </summary>
    private static readonly Dictionary<int, string> EPISODE_FILENAMES = new Dictionary<int, string>() {
        { 1, "sc_day1_morningroom" },
        { 2, "d1_00_variables" },
        { 3, "d1_00_variables" },
        { 4, "d1_00_transwake" },
        { 5, "d1_00_variables" },
        { 6, "d1_00_variables" },
        { 7, "d1_00_variables" },
        { 8, "d1_00_variables" },
        { 9, "d1_00_variables" },
    };

    // Preview caption descriptions
    private static readonly Dictionary<int, string> EPISODE_PREVIEWS = new Dictionary<int, string>() {
        { 1, "Welcome to Weasel Heights. Starting at a new school can be tough enough. But you find a mysterious note in your locker. What's going on?" },
        { 2, "While trying to solve the mystery of Em, you get involved in a major conflict at school." },
        { 3, "Nobody's talking, at least not willingly, but it's time for a party at Weasel Heights! Will you have a date?" },
        { 4, "Things are complicated! So much drama at Weasel Heights. What side will you pick?" },
        { 5, "It's hard to be in a fight but who wants to admit they were wrong. Can you mend fences and still save face?" },
        { 6, "Surprising stories & unfinished business lead to an intense Healthy Relationships Workshop. Look out for the talking stick!" },
        { 7, "The year is ending and it's time to choose a high school. How will you decide? How will the Turkeyhawk??" },
        { 8, "Armed with a sign and a desire for change, you attend a protest with your friends and find out people - especially adults - are complicated." },
        { 9, "School's out for the summer and everyone's off somewhere.  Let's take time to catch up!" }
    };

    //  Prices shown to players, displayed before we finish our connection to the IAP store.  Real values are set by UpdatePriceForEpisode
    //  once the store connection provides them.
    private static readonly Dictionary<int, string> EPISODE_PRICES = new Dictionary<int, string>() {
        { 2, "$0.00" },
        { 3, "$0.00" },
        { 4, "$0.00" },
        { 5, "$0.00" },
        { 6, "$0.00" },
        { 7, "$0.00" },
    };

    // Poses offsetting each background.
    private static readonly Dictionary<string, int> BACKGROUND_CHARACTER_OFFSETS = new Dictionary<string, int>() {
        {"abby", -205 },
        {"alex", -335 },
        {"brother", -335 },
        {"colin", -75 },
        {"em", -170 },
        {"hanna", -240 },
        {"hannifer", -110 },
        {"hanniferjane", -110 },
        {"jane", -180 },
        {"jennifer", -200 },
        {"marcel", -155 },
        {"marc", -155 },
        {"mir", -160 },
        {"mom", -110 },
        {"nora", -200 },
        {"player", -190 },
        {"principal", -50 },
        {"teacher", 0 },
        {"turkey", -5 },
        {"turkeyhawk", -5 },
        {"turkeysign", -5 },
    };

    // Text colours to understand who is speaking.
    private static readonly Dictionary<string, Color> CHARACTER_LABEL_COLOURS = new Dictionary<string, Color>() {
        { "abby", new Color(0f, 0.803921569f, 0.8f) },
        { "alex", new Color(0.529411765f, 0.0588235294f, 0.164705882f) },
        { "brother", new Color(0.529411765f, 0.0588235294f, 0.164705882f) },
        { "colin", new Color(1f, 0.352941176f, 0.180392157f) },
        { "em", new Color(1f, 0.639215686f, 0.623529412f) },
        { "hanna", new Color(0.937254902f, 0.654901961f, 0.321568627f) },
        { "hannifer", new Color(0.937254902f, 0.654901961f, 0.321568627f) },
        { "hanniferjane", new Color(0.937254902f, 0.654901961f, 0.321568627f) },
        { "jane", new Color(0.756862745f, 0.701960784f, 0.650980392f) },
        { "jennifer", new Color(0.250980392f, 0.164705882f, 0.262745098f) },
        { "marcel", new Color(0.556862745f, 0.717647059f, 0.894117647f) },
        { "marc", new Color(0.556862745f, 0.717647059f, 0.894117647f) },
        { "mir", new Color(0.090196078f, 0.141176471f, 0.235294118f) },
        { "mom", new Color(0.486274510f, 0.349019608f, 0.462745098f) },
        { "nora", new Color(0.6313725490196079f, 0.7725490196078432f, 0.34901960784313724f) },
        { "player", new Color(0.764705882f, 0.0470588235f, 0.0470588235f) },
        { "principal", new Color(0.176470588f, 0.188235294f, 0.298039216f) },
        { "teacher", new Color(0.176470588f, 0.188235294f, 0.298039216f) },
        { "turkey", new Color(0.61568627449f, 0.443137254902f, 0.384313725490f) },
        { "turkeyhawk", new Color(0.61568627449f, 0.443137254902f, 0.384313725490f) },
        { "turkeysign", new Color(0.61568627449f, 0.443137254902f, 0.384313725490f) },
    };

    // Sound
    private static readonly List<string> SOUND_FILES_MUSIC = new List<string>() {
        {"theme"},
        {"neutral"},
        {"sad"},
        {"tense"},
        {"urgent"},
        {"karaoke"},
        {"abbysong"},
        {"barnyard"},
        {"colinsong"},
        {"zombiekitty"},
        {"discochiptune"},
        {"marcelsong"},
        {"flapyourwings"},
        {"gossip"},
        {"em_tune"},
        {"awkward"},
        {"school_song"},
    };
    /// <summary>
    /// Entries are bare lowercase names with no folder, which is the form IsSoundFileSFX compares
    /// against.
    /// </summary>
    private static readonly List<string> SOUND_FILES_EFFECTS = new List<string>() {
        {"back_to_bookmark"},
        {"cafeteria"},
        { "click" },
        { "confirm_choice"},
        {"choice_selection" },
        {"dropping_bookmark" },
        { "getting_text" },
        { "hallway" },
        { "mall_sound" },
        { "outdoor_noises" },
        { "school_bell" },
        { "sending_text" },
        { "small_crowd_chatter" },
        { "turning_page" },
        { "thought_bubble" },
    };
    /// <summary>
    /// These paths carry an "audio/" folder, so passing one to IsSoundFileSFX returns false even
    /// though "getting_text" is in the effects list.
    /// </summary>
    public const string SOUND_MESSAGE_RECEIVED = "audio/getting_text";
    public const string SOUND_MESSAGE_SENT = "audio/sending_text";
    public const string SOUND_CHOICE_SELECT = "audio/choice_selection";
    public const string SOUND_CHOICE_CONFIRM = "audio/confirm_choice";
    /// <summary>
    /// Null or empty becomes an empty string, which no entry matches, so it returns false.
    /// Lowercasing makes the check case-insensitive, for example "Theme" matches "theme".
    /// </summary>
    public static bool IsSoundFileMusic(string in_name) {
        if (string.IsNullOrEmpty(in_name)) {
            in_name = string.Empty;
        } else {
            in_name = in_name.ToLower();
        }
        return SOUND_FILES_MUSIC.Contains(in_name);
    }

    public static bool IsSoundFileSFX(string in_name) {
        if (string.IsNullOrEmpty(in_name)) {
            in_name = string.Empty;
        } else {
            in_name = in_name.ToLower();
        }
        return SOUND_FILES_EFFECTS.Contains(in_name);
    }

    /// <summary>
    /// Recovers the number from a name such as "Episode12": it lowercases it to "episode12", finds
    /// the prefix at index 0, removes 7 characters and parses "12" to get 12.
    /// </summary>
    public static int NumberForEpisode(string in_episodeName) {
        if (string.IsNullOrEmpty(in_episodeName)) {
            in_episodeName = string.Empty;
        } else {
            in_episodeName = in_episodeName.ToLower();
        }
        int result = EPISODE_DEFAULT_INDEX;
        // An empty or null name, or one without "episode" anywhere in it, skips the parse and
        // returns 1.
        if (!string.IsNullOrEmpty(in_episodeName)) {
            int prefixIndex = in_episodeName.IndexOf(EPISODE_PREFIX, System.StringComparison.Ordinal);
            if (prefixIndex >= 0) {
                // Only the first occurrence of the prefix is removed, and int.Parse throws a
                // FormatException if anything other than a number is left, for example
                // "episode3b".
                result = int.Parse(in_episodeName.Remove(prefixIndex, EPISODE_PREFIX.Length));
            }
        }
        return result;
    }

    /// <summary>
    /// Produces the "episode&lt;number&gt;" form that NumberForEpisode and
    /// GetEpisodeNumberFromBaseURL read back. For example, 3 becomes "episode3".
    /// </summary>
    public static string BaseURLForEpisode(int in_episodeNumber) {
        return EPISODE_PREFIX + in_episodeNumber;
    }

    /// <summary>
    /// Builds a key such as "completedEpisode3". The key is built on the fly, so any episode number
    /// is accepted.
    /// </summary>
    public static string KeyForCompleteEpisode(int in_selectedEpisode) {
        return COMPLETED_PREFIX + in_selectedEpisode;
    }

    /// <summary>
    /// Unlike NumberForEpisode, this does not look for the prefix. It drops the first 7 characters,
    /// whatever they are, and parses the rest, so "Episode4" gives 4.
    /// </summary>
    public static int GetEpisodeNumberFromBaseURL(string in_baseURL) {
        int result = EPISODE_DEFAULT_INDEX;
        if (string.IsNullOrEmpty(in_baseURL)) {
            result = EPISODE_DEFAULT_INDEX;
        } else {
            in_baseURL = in_baseURL.ToLower();
            // Substring throws if the string is shorter than 7 characters. When TryParse fails, it
            // sets result to 0, so the error path returns 0, not the default of 1.
            if (!int.TryParse(in_baseURL.Substring(EPISODE_PREFIX.Length), out result)) {
                Debug.LogError("Could not extract number from episode " + in_baseURL);
            }
        }
        return result;
    }

    /// <summary>
    /// A missing key is logged as an error and returns an empty string. Several episodes share the
    /// same filename, so the result does not identify an episode on its own.
    /// </summary>
    public static string FilenameForEpisode(int in_episodeNumber) {
        if (EPISODE_FILENAMES.ContainsKey(in_episodeNumber)) {
            return EPISODE_FILENAMES[in_episodeNumber];
        }
        Debug.LogError("Episode filename not supported for " + in_episodeNumber);
        return string.Empty;
    }

    /// <summary>
    /// An unknown episode logs nothing and falls back to the "episode&lt;number&gt;" text, for
    /// example "episode10".
    /// </summary>
    public static string PreviewStringForEpisode(int in_episodeNumber) {
        if (EPISODE_PREVIEWS.ContainsKey(in_episodeNumber)) {
            return EPISODE_PREVIEWS[in_episodeNumber];
        }
        return EPISODE_PREFIX + in_episodeNumber;
    }

    /// <summary>
    /// Before the store connection supplies prices, episodes 2 to 7 read their table placeholder.
    /// Every other number gets the literal "$0.00".
    /// </summary>
    public static string GetPriceForEpisode(int in_episodeNumber) {
        if (EPISODE_PRICES.ContainsKey(in_episodeNumber)) {
            return EPISODE_PRICES[in_episodeNumber];
        }
        return "$0.00";
    }

    /// <summary>
    /// Writes into the shared static table, so the new price is seen by every later
    /// GetPriceForEpisode call. Only keys 2 to 7 already exist, and an update for any other number,
    /// 8 included, is ignored.
    /// </summary>
    public static void UpdatePriceForEpisode(int in_episodeNumber, string in_newPrice) {
        if (EPISODE_PRICES.ContainsKey(in_episodeNumber)) {
            EPISODE_PRICES[in_episodeNumber] = in_newPrice;
        }
    }

    /// <summary>
    /// Same lookup pattern as FilenameForEpisode: an error is logged and an empty string returned
    /// for numbers outside 1 to 9.
    /// </summary>
    public static string PreviewTextureNameForEpisodeNumber(int in_episodeNumber) {
        if (EPISODE_PREVIEW_TEXTURE.ContainsKey(in_episodeNumber)) {
            return EPISODE_PREVIEW_TEXTURE[in_episodeNumber];
        }
        Debug.LogError("Episode texture not supported for " + in_episodeNumber);
        return string.Empty;
    }

    /// <summary>
    /// The path is built with no range check, for example 4 gives "interface/title_card4".
    /// </summary>
    public static string TitleCardTextureNameForEpisodeNumber(int in_episodeNumber) {
        return "interface/title_card" + in_episodeNumber;
    }

    // For the iAP purchases, the result needs to be the purchasable product id for the episode.
    public static string PurchasableItemForEpisode(int in_episodeNumber, bool in_discount = false) {
        switch (in_episodeNumber) {
            case 2: return (in_discount) ? "chapterTwoDiscountedUnlocked" : "chapterTwoUnlocked";
            case 3: return "chapterThreeUnlocked";
            case 4: return "chapterFourUnlocked";
            case 5: return "chapterFiveUnlocked";
            case 6: return "chapterSixUnlocked";
            case 7: return "chapterSevenUnlocked";
            case 8: return "bonusChapter1Unlocked";
        }
        return string.Empty;
    }

    // There are some episodes the user doesn't need to unlock.  Those will always be available.
    public const int DEFAULT_EPISODE = 1;
    public const int FIRST_EPISODE_NUMBER = 1;
    public const int LAST_EPISODE_NUMBER = 9;
    public const int NUMBER_OF_SLOTS = 3;
    /// <summary>
    /// Equals LAST_EPISODE_NUMBER because the episodes run from 1 to 9 without gaps.
    /// </summary>
    public const int NUMBER_OF_EPISODES = 9;
    public const int DISCOUNT_EPISODE_NUMBER = 2;
    /// <summary>
    /// Lists every episode from 1 to 9, so IsEpisodeAlwaysAvailable is true for all of them and
    /// false only for numbers outside that range.
    /// </summary>
    private static readonly List<int> FREE_EPISODES = new List<int> {
        1, 2, 3, 4, 5, 6, 7, 8, 9
    };
    /// <summary>
    /// A linear scan that stops at the first match. With this list it behaves like a check that the
    /// number lies from 1 to 9.
    /// </summary>
    public static bool IsEpisodeAlwaysAvailable(int in_selectedEpisode) {
        bool result = false;
        foreach (int id in FREE_EPISODES) {
            if (in_selectedEpisode == id) {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Narrower than IsEpisodeAlwaysAvailable: only episode 1 passes, and it is a fixed comparison
    /// that does not read FREE_EPISODES or DEFAULT_EPISODE.
    /// </summary>
    public static bool IsEpisodeAlwaysPlayable(int in_selectedEpisode) {
        return in_selectedEpisode == 1;
    }

    public const string NO_MUSIC = "none";

    // Text formatting
    public const string BEGIN_INVISIBLE_INK = "<color=#00000000>";
    /// <summary>
    /// Closes the colour tag opened by BEGIN_INVISIBLE_INK, so the two constants are meant to wrap
    /// a span of text between them.
    /// </summary>
    public const string END_INVISIBLE_INK = "</color>";

    /// <summary>
    /// Lowercases the speaker so that "Abby" and "abby" both match. Null, empty or unknown speakers
    /// get Color.grey.
    /// </summary>
    public static Color LabelColorForSpeaker(string in_speaker) {
        if (string.IsNullOrEmpty(in_speaker)) {
            in_speaker = string.Empty;
        } else {
            in_speaker = in_speaker.ToLower();
        }
        if (CHARACTER_LABEL_COLOURS.ContainsKey(in_speaker)) {
            return CHARACTER_LABEL_COLOURS[in_speaker];
        }
        return Color.grey;
    }

    /// <summary>
    /// Null, empty or unknown names return 0, which is the same value the table gives "teacher", so
    /// a missing entry cannot be told apart from a zero offset.
    /// </summary>
    public static int GetYPositionOfBackgroundCharacter(string in_name) {
        if (string.IsNullOrEmpty(in_name)) {
            in_name = string.Empty;
        } else {
            in_name = in_name.ToLower();
        }
        if (BACKGROUND_CHARACTER_OFFSETS.ContainsKey(in_name)) {
            return BACKGROUND_CHARACTER_OFFSETS[in_name];
        }
        return 0;
    }

    // Timings
    public const float SECONDS_BETWEEN_TAPS_CLICKS = 0.7f;
    public const float SECONDS_TO_TRANSITION_PHONE_MODE = 0.5f;
    public const float SECONDS_TO_SCALE_PHONE_UI = 0.25f;
    public const float SECONDS_TO_DELAY_ADVANCE_ON_SKIP_MODE = 0.1f;
    public const float SECONDS_TO_TRANSITION_ON_PHONE_MESSAGE = 1.0f;
    public const float SECONDS_TO_TRANSITION_BACKGROUND_CHARACTERS = 0.5f;
    public const float TIMING_FUDGE_FACTOR = 0.1f;
}
