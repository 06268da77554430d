/// <summary>
/// Purchase identifiers for single episode unlocks, a discounted second episode, a bonus episode
/// and a bundle; each value says "chapter" where the constant name says episode.
/// </summary>
public class PurchasableItems
{
    public const string EPISODE2 = "chapterTwoUnlocked";
    public const string EPISODE2_DISCOUNT = "chapterTwoDiscountedUnlocked";
    public const string EPISODE3 = "chapterThreeUnlocked";
    public const string EPISODE4 = "chapterFourUnlocked";
    public const string EPISODE5 = "chapterFiveUnlocked";
    public const string EPISODE6 = "chapterSixUnlocked";
    public const string EPISODE7 = "chapterSevenUnlocked";
    public const string EPISODE_SPECIAL1 = "bonusChapter1Unlocked";
    public const string BUNDLE = "bundleUnlocked";
}
