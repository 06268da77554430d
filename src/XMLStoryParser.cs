/*
 * Loads a story XML script from Resources, substitutes the player's name and pronoun placeholders
 * into the raw text, then parses it. Top-level children of the root are nodes identified by their
 * id attribute. GoToNode selects one node and resets the cursor, and GetNextTag then walks that
 * node's direct children one per call, returning null when they run out. Because this state lives
 * in currentNode and currentNodeIndex, GoToNode must run after LoadFile and before GetNextTag.
 */
using UnityEngine;
using System.Xml;
using System;

public class XMLStoryParser : MonoBehaviour
{
	XmlDocument _xml;

    [Header("Debug")]
    public static bool debug;

    [Header("State")]
    public XmlElement currentNode;
    public int currentNodeIndex;	




	public void LoadFile(string in_url)
	{
        if (debug) Debug.Log("[XMLStoryParser] Loading xml file: " + in_url);


        TextAsset ta                        = Resources.Load<TextAsset>(in_url);
		_xml			        	        = new XmlDocument();
        // With no resolver, external resources referenced by the document are not fetched.
        _xml.XmlResolver                    = null;

        if (debug) Debug.Log("[XMLStoryParser] Loading xml text: " + ta.text);

        try
        {
            string xmlTextPipeline          = ta.text;
            // Substitution happens on the raw text before parsing, so the player name is escaped
            // to keep characters such as < and & from breaking the XML. Pronoun tags match only
            // these exact spellings, for example capitalize="true" written with double quotes.
            xmlTextPipeline                 = xmlTextPipeline.Replace("<key>playerName</key>", System.Security.SecurityElement.Escape(SaveFile.PlayerName))
                                                             .Replace("<herhimthem/>", PronounUtils.ReplaceHerHimThem(SaveFile.Pronoun, false))
                                                             .Replace("<herhimthem capitalize=\"true\"/>", PronounUtils.ReplaceHerHimThem(SaveFile.Pronoun, true))
                                                             .Replace("<hershistheirs/>", PronounUtils.ReplaceHersHisTheirs(SaveFile.Pronoun, false))
                                                             .Replace("<hershistheirs capitalize=\"true\"/>", PronounUtils.ReplaceHersHisTheirs(SaveFile.Pronoun, true))
                                                             .Replace("<shehethey/>", PronounUtils.ReplaceSheHeThey(SaveFile.Pronoun, false))
                                                             .Replace("<shehethey capitalize=\"true\"/>", PronounUtils.ReplaceSheHeThey(SaveFile.Pronoun, true));


    		_xml.LoadXml(xmlTextPipeline);
        }
        catch 
        {
            // Any load or parse failure ends in a fatal error message instead of an exception.
            SharedUI.DisplayFatalError("Could not load the script " + in_url + ".");
        }
	}




	/// <summary>
	/// Compares ids exactly against direct children of the root only. If nothing matches,
	/// currentNode stays null and the index stays 0.
	/// </summary>
	public void GoToNode(string in_id)
	{
		currentNode = null;
        currentNodeIndex = 0;

		XmlElement root = _xml.DocumentElement;
		foreach (XmlElement node in root)
		{
            if (in_id == node.Attributes.GetNamedItem("id").Value)
            {
                currentNode = node;
                return;
            }
		}
	}


    public bool IsNode(string in_id)
    {
        XmlElement root = _xml.DocumentElement;
        foreach (XmlElement node in root)
        {
            if (in_id == node.Attributes.GetNamedItem("id").Value)
            {
                return true;
            }
        }

        return false;
    }




    /// <summary>
    /// Returns every direct child in document order, text nodes included. The index only moves
    /// forward until the next GoToNode.
    /// </summary>
    public XmlNode GetNextTag()
	{
		XmlNode node = null;
        if (currentNodeIndex < currentNode.ChildNodes.Count)
        {
            node = currentNode.ChildNodes[currentNodeIndex];
            currentNodeIndex++;
        }

        return node;
	}



    /// <summary>
    /// Same lookup as GoToNode, but it leaves the cursor untouched.
    /// </summary>
    public XmlNode GetNodeByID(string in_id)
    {
        XmlElement root = _xml.DocumentElement;
        foreach (XmlElement node in root)
        {
            if (in_id == node.Attributes.GetNamedItem("id").Value)
            {
                return node;
            }
        }

        return null;
    }
}
