/*
 * Turns a pronoun-set key (heHimHis, sheHerHers or theyThemTheirs) into the object, possessive or
 * subject pronoun, capitalized on request. Any other key is returned unchanged.
 */
using UnityEngine;

public class PronounUtils : MonoBehaviour
{
    /// <summary>
    /// Gives the object form. For example, theyThemTheirs with in_capitalize true returns Them.
    /// </summary>
    public static string ReplaceHerHimThem(string in_type, bool in_capitalize)
    {
        string _str = in_type;

        switch (in_type)
        {
            case "heHimHis":      _str = in_capitalize ? "Him"  : "him";   break;
            case "sheHerHers":    _str = in_capitalize ? "Her"  : "her";   break;
            case "theyThemTheirs":_str = in_capitalize ? "Them" : "them";  break;
        }

        return _str;
    }

    /// <summary>
    /// Gives the standalone possessive, so sheHerHers returns hers, not her.
    /// </summary>
    public static string ReplaceHersHisTheirs(string in_type, bool in_capitalize)
    {
        string _str = in_type;

        switch (in_type)
        {
            case "heHimHis":      _str = in_capitalize ? "His"    : "his";    break;
            case "sheHerHers":    _str = in_capitalize ? "Hers"   : "hers";   break;
            case "theyThemTheirs":_str = in_capitalize ? "Theirs" : "theirs"; break;
        }

        return _str;
    }

    /// <summary>
    /// Gives the subject form. For example, heHimHis with in_capitalize false returns he.
    /// </summary>
    public static string ReplaceSheHeThey(string in_type, bool in_capitalize)
    {

        string _str = in_type;

        switch (in_type)
        {
            case "heHimHis":      _str = in_capitalize ? "He"   : "he";   break;
            case "sheHerHers":    _str = in_capitalize ? "She"  : "she";  break;
            case "theyThemTheirs":_str = in_capitalize ? "They" : "they"; break;
        }

        return _str;
    }
}
