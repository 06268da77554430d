/// <summary>
/// The two screen display mode names; SaveFile stores one per episode.
/// </summary>
public class DisplayModes
{
    public const string NORMAL = "normal";
    public const string PHONE = "phone";
}
