/*
 * Helpers for building XML elements and for reading typed values from the first node an XPath name
 * selects under a root. When nothing matches, each reader returns a fixed default, and it logs the
 * value when XMLStoryParser.debug is set.
 */
using System.Collections.Generic;
using System;
using System.Xml;

public class XmlUtils : UnityEngine.MonoBehaviour
{
	public static XmlElement CreateNode(XmlDocument in_document, string in_node, string in_value = "")
	{
		XmlElement outputNode = in_document.CreateElement (in_node);
		// A null or empty value leaves the element with no text content.
		if (!string.IsNullOrEmpty (in_value))
		{
			outputNode.InnerText = in_value;
		}
		return outputNode;
	}

	/// <summary>
	/// Null, empty, and the words empty, none or null in any case all become string.Empty; any
	/// other input is returned as given, not lowercased.
	/// </summary>
	public static string HandleEmpty(string in_string)
	{
		string emptyCheckString = string.IsNullOrEmpty (in_string) ? string.Empty : in_string.ToLower ();
		if (string.IsNullOrEmpty (emptyCheckString) || emptyCheckString == "empty" || emptyCheckString == "none" || emptyCheckString == "null")
		{
			in_string = string.Empty;
		}
		return in_string;
	}

	public static string GetStringValue(XmlNode in_root, string in_name)
	{
		string value = null;
		XmlNode node = in_root.SelectSingleNode (in_name);
		if (node != null)
		{
			value = node.InnerText;
		}
		if (XMLStoryParser.debug) UnityEngine.Debug.Log ("String from XML: " + in_name + " value: " + value);
		return value;
	}
	
	public static int GetIntValue(XmlElement in_root, string in_name)
	{
		int value = -1;
		XmlNode node = in_root.SelectSingleNode (in_name);
		if (node != null)
		{
			// A missing node keeps -1, but a present node whose text fails to parse yields 0,
			// because TryParse writes 0 on failure.
			int.TryParse (node.InnerText, out value);
		}
		if (XMLStoryParser.debug) UnityEngine.Debug.Log ("Int from XML: " + in_name + " value: " + value);

		return value;
	}

	public static bool GetBooleanValue(XmlElement in_root, string in_name)
	{
		bool value = false;
		XmlNode node = in_root.SelectSingleNode(in_name);
		if (node != null)
		{
			// Only the text true, in any case, counts; yes or 1 give false.
			value = node.InnerText.ToLower() == "true";
		}
		if (XMLStoryParser.debug) UnityEngine.Debug.Log ("Boolean from XML: " + in_name + " value: " + value);
		return value;
	}

	public static DateTime GetDateTimeValue(XmlElement in_root, string in_name)
	{
		DateTime value = new DateTime();
		XmlNode node = in_root.SelectSingleNode(in_name);
		if (node != null)
		{
			// A missing node gives default(DateTime); malformed text makes Parse throw.
			value = DateTime.Parse(node.InnerText);
		}
		if (XMLStoryParser.debug) UnityEngine.Debug.Log ("DateTime from XML: " + in_name + " value: " + value);
		return value;
	}
	
	public static List<string> GetStringListValue(XmlNode in_root, string in_name)
	{
		List<string> outputList = new List<string> ();

		XmlNode node = in_root.SelectSingleNode (in_name);
		if (node != null)
		{
			string value = node.InnerText;
			// Empty entries and spaces are kept, so "a, b,," gives "a", " b", "" and "".
			string[] subValues = value.Split (new string[]{","}, System.StringSplitOptions.None);
			foreach (string subValue in subValues)
			{
				outputList.Add (subValue);
			}
			if (XMLStoryParser.debug) UnityEngine.Debug.Log (in_name + ": " + string.Join (",", outputList.ToArray ()));
		}
		return outputList;
	}
}
