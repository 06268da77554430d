/// <summary>
/// Pronoun set identifiers; SHE is what SaveFile resets to.
/// </summary>
public class Pronouns
{
    public const string HE = "heHimHis";
    public const string SHE = "sheHerHers";
    public const string THEY = "theyThemTheirs";
}
