/*
 * String and Color helpers: capitalization under invariant culture rules, and extension methods
 * that copy a colour with alpha set to 0 or 1.
 */
using UnityEngine;
using System.Globalization;
using UnityEngine.UI;

public static class SharedUtils
{
    /// <summary>
    /// An empty string throws because index 0 is read. For example, hELLO becomes Hello.
    /// </summary>
    public static string CapitalizeWord(string in_word)
    {
        return char.ToUpperInvariant(in_word[0]) + in_word.Substring(1).ToLower(CultureInfo.InvariantCulture);
    }

    public static string CapitalizeName(string in_name)
    {
        return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(in_name);
    }

    public static Color MakeTransparent(this Color in_color)
    {
        return new Color(in_color.r, in_color.g, in_color.b, 0f);
    }

    public static Color MakeSolid(this Color in_color)
    {
        return new Color(in_color.r, in_color.g, in_color.b, 1.0f);
    }
}
