/// <summary>
/// Tag names recognised in the story script, plus the dialogue segment delimiter, the speaker name
/// reserved for the player and the English language code. The values, not the constant names, are
/// the text compared, e.g. END_EPISODE is "endChapter" and IF is "ifblock".
/// </summary>
public class ParserTags
{
    public const string AUDIO = "audio";
    public const string BACKGROUND = "background";
    public const string BACKGROUND_CHARACTER = "bgcharacter";
    public const string CHARACTER = "character";
    public const string CLICK_TO_CONTINUE = "clickToContinue";
    public const string EMOJI = "emoji";
    public const string END_EPISODE = "endChapter";
    public const string IF = "ifblock";
    public const string MUSIC = "music";
    public const string NEXT = "next";
    public const string PHONE_MODE_END = "endphone";
    public const string PHONE_MODE_SHOW_IMAGE = "phoneimg";
    public const string PHONE_MODE_SHOW_STATUS = "phonestatus";
    public const string PHONE_MODE_START = "startphone";
    public const string SET = "set";
    public const string TEXT = "text";
    public const string THOUGHT = "thought";
    public const string USER_CHOICE = "userchoice";
    public const string WAIT = "wait";

    public const string DIALOGUE_SEGMENT_DELIMITER = "|";
    public const string PLAYER_SPEAKER = "player";
    public const string ENGLISH = "en";
}
