/// <summary>
/// Category strings tagging a dialogue line as choice, player, other speaker, thought or phone.
/// </summary>
public class DialogueDisplayCategories
{
    public const string PLAYER_CHOICE = "choice";
    public const string PLAYER_TEXT = "player";
    public const string OTHER_TEXT = "other";
    public const string THOUGHT = "thought";
    public const string PHONE = "phone";
}
