/*
 * Looks up display text by id in an XML resource of string elements and substitutes replacement
 * tokens into the result. The resource is loaded into a static dictionary on the first GetString
 * call. Lookups ignore case because ids are lowercased both on load and on lookup. An id with no
 * entry is returned as its own text.
 */
using System.Xml;
using System.Collections.Generic;

public class StringLocalizer
{
	private static Dictionary<string, string> _strings;
	public static bool debug = false;

	/// <summary>
	/// Strips every apostrophe, square bracket and double quote, so "Don't [go]" becomes "Dont go";
	/// all other characters and their case are kept.
	/// </summary>
	public static string GetStringIDFromEnglishText(string in_text)
	{
		in_text = string.Join (string.Empty, in_text.Split(new string[]{"'"}, System.StringSplitOptions.None));
		in_text = string.Join(string.Empty, in_text.Split (new string[]{"["}, System.StringSplitOptions.None));
		in_text = string.Join(string.Empty, in_text.Split (new string[]{"]"}, System.StringSplitOptions.None));
		in_text = string.Join(string.Empty, in_text.Split (new string[]{"\""}, System.StringSplitOptions.None));

		return in_text;
	}
	
	public static string GetString(string in_id, string in_replacementToken, string in_replacementValue)
	{
		return GetString (in_id, new List<string>{in_replacementToken}, new List<string>{in_replacementValue});
	}

	public static string GetString(string in_id, List<string> in_replacementTokens = null, List<string> in_replacementValues = null)
	{
		// If Init finds no resource it leaves the dictionary empty but non-null, so loading is
		// never retried and every id comes back unchanged.
		if (_strings == null)
		{
			Init ();
		}
		
		string outputString = in_id;
		if (_strings.ContainsKey (in_id.ToLower ()))
		{
			outputString = _strings[in_id.ToLower ()];
		}
		
		// Tokens pair with values by index, so the values list must be at least as long as the
		// tokens list. Replacements run in order on the updated text, e.g. "Hi {n}" with token {n}
		// and value Ann gives "Hi Ann".
		if (in_replacementTokens != null && in_replacementValues != null)
		{
			int index = 0;
			foreach (string replacementToken in in_replacementTokens)
			{
				string replacementValue = in_replacementValues [index];
				outputString = string.Join (replacementValue,outputString.Split (new string[]{replacementToken}, System.StringSplitOptions.None));
				index++;
			}
		}
		return outputString;
	}

	private static void Init()
	{
		_strings = new Dictionary<string, string> ();

		string streamingAsstsPath = string.Empty;
		UnityEngine.TextAsset ta = UnityEngine.Resources.Load<UnityEngine.TextAsset> (streamingAsstsPath);
		if (ta == null)
		{
			if (debug)
			{
				UnityEngine.Debug.Log ("Strings file couldn't be loaded or was empty");
			}
			return;
		}
		
		XmlDocument XMLDoc = new XmlDocument ();
		XMLDoc.LoadXml (ta.text);       
				
		foreach (XmlElement element in XMLDoc.GetElementsByTagName("string"))
		{
			string id = element.Attributes.GetNamedItem("id").Value.ToLower ();
			string content = element.InnerText;
			
			// Only the first entry for an id, compared after lowercasing, is kept; later
			// duplicates are logged and skipped.
			if (_strings.ContainsKey (id))
			{
				DebugUtils.LogYellow ("StringLocalizer is trying to add a duplicate key: " + id, true);
				continue;
			}
			
			_strings.Add (id, content);
		}
	}
}
