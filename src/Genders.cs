/// <summary>
/// Gender presentation strings; FEMALE is what SaveFile resets to.
/// </summary>
public class Genders
{
    public const string FEMALE = "female";
    public const string MALE = "male";
}
