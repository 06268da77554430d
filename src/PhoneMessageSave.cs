/// <summary>
/// Saved record of one phone message: its contents, its type (text or photo), and the speaker who
/// sent it.
/// </summary>
public class PhoneMessageSave
{
	public string messageContents;
	public string messageType;
	public string speaker;
}
