/*
 * Maps episode numbers and purchase names to unlock flags stored in AppSettings, and writes those
 * flags back. A read by number treats an always-available episode or a bought bundle as unlocked.
 * A read by name reports only the flags tied to that name.
 */
using System.Collections.Generic;

public class IAPUtils
{
    private static Dictionary<string, int> SKU_POSITION_LOOKUP_TABLE;

    private static Dictionary<string, int> SKU_PRICE_LOOKUP_TABLE;

    /// <summary>
    /// Episode 8 is read from the bonus episode flag. Any number without a case, such as 9, stays
    /// locked unless it is always available or the bundle is unlocked. For example, 5 with no
    /// bundle returns EpisodeFiveUnlocked.
    /// </summary>
    public static bool GetUnlockStatusForEpisodeNumber(int in_episodeNumber)
    {
        bool _isUnlocked = false;

        if (Configuration.IsEpisodeAlwaysAvailable(in_episodeNumber) || AppSettings.BundleUnlocked)
        {
            _isUnlocked = true;
        }
        else
        {
            switch (in_episodeNumber)
            {
                case 2: _isUnlocked = AppSettings.EpisodeTwoUnlocked;    break;
                case 3: _isUnlocked = AppSettings.EpisodeThreeUnlocked;  break;
                case 4: _isUnlocked = AppSettings.EpisodeFourUnlocked;   break;
                case 5: _isUnlocked = AppSettings.EpisodeFiveUnlocked;   break;
                case 6: _isUnlocked = AppSettings.EpisodeSixUnlocked;    break;
                case 7: _isUnlocked = AppSettings.EpisodeSevenUnlocked;  break;
                case 8: _isUnlocked = AppSettings.BonusEpisode1Unlocked; break;
            }
        }

        return _isUnlocked;
    }

    /// <summary>
    /// Any name not listed, including bonusChapter1Unlocked, returns true. Both chapter two names
    /// count as unlocked if either the chapter two flag or the bonus flag is set. This read ignores
    /// the bundle for chapters two to seven.
    /// </summary>
    public static bool GetUnlockStatusForEpisode(string in_name)
    {
        switch (in_name)
        {
            case "bundleUnlocked":        return AppSettings.BundleUnlocked;
            case "chapterTwoUnlocked":
            case "chapterTwoDiscountedUnlocked":   return AppSettings.EpisodeTwoUnlocked || AppSettings.BonusEpisode1Unlocked;
            case "chapterThreeUnlocked":  return AppSettings.EpisodeThreeUnlocked;
            case "chapterFourUnlocked":   return AppSettings.EpisodeFourUnlocked;
            case "chapterFiveUnlocked":   return AppSettings.EpisodeFiveUnlocked;
            case "chapterSixUnlocked":    return AppSettings.EpisodeSixUnlocked;
            case "chapterSevenUnlocked":  return AppSettings.EpisodeSevenUnlocked; 
        }

        return true;
    }

    /// <summary>
    /// Both chapter two names set the same flag, so the full and discounted purchases unlock the
    /// same episode. An unknown name changes nothing.
    /// </summary>
    public static void SetUnlockStatusForEpisode(string in_name, bool in_value)
    {
        switch (in_name)
        {
            case "bundleUnlocked":        AppSettings.BundleUnlocked        = in_value; break;
            case "bonusChapter1Unlocked": AppSettings.BonusEpisode1Unlocked = in_value; break;
            case "chapterTwoUnlocked":   
            case "chapterTwoDiscountedUnlocked": AppSettings.EpisodeTwoUnlocked    = in_value; break;
            case "chapterThreeUnlocked":  AppSettings.EpisodeThreeUnlocked  = in_value; break;
            case "chapterFourUnlocked":   AppSettings.EpisodeFourUnlocked   = in_value; break;
            case "chapterFiveUnlocked":   AppSettings.EpisodeFiveUnlocked   = in_value; break;
            case "chapterSixUnlocked":    AppSettings.EpisodeSixUnlocked    = in_value; break;
            case "chapterSevenUnlocked":  AppSettings.EpisodeSevenUnlocked  = in_value; break;
        }
    }
}
