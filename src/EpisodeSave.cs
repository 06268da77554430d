/*
 * Captures one story position and its on-screen state, and moves it to and from a single episode
 * element in a save document. The lists become flat strings: background characters are
 * comma-joined, and phone messages separate fields with "|,|" and messages with "|||". LoadFromXML
 * reverses this, and ParsePhoneMessages splits the message string back into objects.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class EpisodeSave
{
	public string baseURL;
	public string filename;
	public string positionInFile = "0";
	public string language = "en";
	public string currentMusic = "none";
	
	public string speaker;
	public string speakerMood;
	public string speakerNickname;
	public string displayMode = "normal";
	public string background;
	
	public List<string> backgroundCharacters = new List<string>();
	public List<PhoneMessageSave> phoneMessages = new List<PhoneMessageSave>();


	public void SaveToXML(XmlDocument in_document)
	{
		// Requires the document to already have a root element. Each call appends another episode
		// node under it.
		XmlNode episodeNode = in_document.DocumentElement.AppendChild(XmlUtils.CreateNode(in_document, "episode", string.Empty));
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "baseURL", baseURL));
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "filename", filename));
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "positionInFile", positionInFile));
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "language", language));
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "currentMusic", currentMusic));
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "speaker", speaker));
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "speakerMood", speakerMood));
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "speakerNickname", speakerNickname));
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "displayMode", displayMode));
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "background", background));		
		// An empty list is written as an empty string.
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "backgroundCharacters", string.Join(",", backgroundCharacters.ToArray())));
		
		// Two messages, ("hi","x","text") and ("ok","y","text"), become
		// "hi|,|x|,|text|||ok|,|y|,|text" once the trailing separator is trimmed.
		string flattenedMessages = string.Empty;
		foreach(PhoneMessageSave message in phoneMessages)
		{
			flattenedMessages += message.messageContents + "|,|" + message.speaker + "|,|" + message.messageType + "|||";
		}
		if(flattenedMessages.Length > 0)
		{
			// Removes the separator left after the last message, so splitting on "|||" yields no
			// empty trailing piece.
			flattenedMessages = flattenedMessages.Substring(0, flattenedMessages.Length - "|||".Length);
		}
		
		episodeNode.AppendChild(XmlUtils.CreateNode(in_document, "phoneMessages", flattenedMessages));
	}


	public void LoadFromXML(XmlNode in_node)
	{
		baseURL = XmlUtils.GetStringValue(in_node, "baseURL");
		filename = XmlUtils.GetStringValue(in_node, "filename");
		language = XmlUtils.GetStringValue(in_node, "language");
		positionInFile = XmlUtils.GetStringValue(in_node, "positionInFile");
		currentMusic = XmlUtils.GetStringValue(in_node, "currentMusic");
		speaker = XmlUtils.GetStringValue(in_node, "speaker");
		speakerMood = XmlUtils.GetStringValue(in_node, "speakerMood");
		speakerNickname = XmlUtils.GetStringValue(in_node, "speakerNickname");
		displayMode = XmlUtils.GetStringValue(in_node, "displayMode");
		
		// Runs after positionInFile is read, so the debug switch overrides the saved position with
		// the start of the story file.
		if(DebugSettings.LoadStoryFileFromStartPosition)
		{
			positionInFile = "0";
		}
		
		background = XmlUtils.GetStringValue(in_node, "background");
		backgroundCharacters = XmlUtils.GetStringListValue(in_node, "backgroundCharacters");
		phoneMessages = ParsePhoneMessages(XmlUtils.GetStringValue(in_node, "phoneMessages"));
	}


	static List<PhoneMessageSave> ParsePhoneMessages(string in_messages)
	{
		List<PhoneMessageSave> list = new List<PhoneMessageSave>();

		// An empty string, which is what SaveToXML writes when there are no messages, yields an
		// empty list rather than a blank message.
		if(string.IsNullOrEmpty(in_messages))
		{
			return list;
		}
		
		string[] flattenedMessages = in_messages.Split(new string[]{"|||"}, StringSplitOptions.None);
		
		foreach(string flattenedMessage in flattenedMessages)
		{
			// Each piece needs at least three parts in the contents, speaker, type order SaveToXML
			// writes. For that reason no field may contain either separator.
			string[] messageComponents = flattenedMessage.Split(new string[]{"|,|"}, StringSplitOptions.None);
			PhoneMessageSave message = new PhoneMessageSave()
			{
				messageContents = messageComponents[0],
				speaker = messageComponents[1],
				messageType = messageComponents[2]
			};
			list.Add(message);
		}
		
		return list;
	}
}
