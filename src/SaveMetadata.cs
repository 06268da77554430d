/// <summary>
/// Summary fields for one save slot: player name, episode, dating and timestamp, all held as
/// strings.
/// </summary>
public class SaveMetadata
{
	public string playerName;
	public string episode;
    public string dating;
	public string timestamp;
}
