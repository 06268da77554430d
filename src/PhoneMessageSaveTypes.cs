/// <summary>
/// Type strings stored with each saved phone message, as passed to SaveFile.AddPhoneMessage.
/// </summary>
public class PhoneMessageSaveTypes
{
    public const string TEXT = "text";
    public const string PHOTO = "photo";
}
