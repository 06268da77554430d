/*
 * Collects the English dialogue, choice and thought text from every script file in one chapter
 * folder under the data path's Resources folder and saves it as one XML document in
 * persistentDataPath. The chapter is the dropdown's caption text. Each file contributes a FILE
 * line, then every "en" element, then every "choicetext", then every "thought", one CRLF-ended
 * line each.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class StringExtractor : MonoBehaviour
{
    [Header("References")]
    public Dropdown chapterSelector;

    public void ExtractStringsFromChapter()
    {
        Debug.Log(Application.persistentDataPath);

        string allText = string.Empty;

        string chapterName = chapterSelector.captionText.text;
        string directoryPath = Application.dataPath + "/Resources/" + chapterName;
        Debug.Log("directoryPath: " + directoryPath);

        string[] filePaths = Directory.GetFiles(directoryPath);
        foreach (string filePath in filePaths)
        {
            // Any path containing ".meta" is skipped, which drops Unity's sidecar files.
            if (filePath.Contains(".meta"))
            {
                continue;
            }

            // Splitting on ".xml" and joining removes every ".xml" in the path, not only the
            // ending: "intro.xml" becomes "intro".
            string pathWithoutExtension = string.Join(string.Empty, filePath.Split(new string[] { ".xml" }, System.StringSplitOptions.None));// remove extension
            // Splits on the platform's directory separator after the chapter name.
            string[] parsedFile = pathWithoutExtension.Split(new string[] { chapterName + Path.DirectorySeparatorChar }, System.StringSplitOptions.None);// remove directory path

            // Index 1 is the text after the first chapter-folder match, e.g.
            // ".../Resources/ep1/intro" with chapter "ep1" gives "intro".
            string filename = parsedFile[1];
            allText += "FILE: " + filename + "\r\n";

            Debug.Log("Parsing file: " + filename);

            // Resources paths always use '/', whatever the platform separator.
            TextAsset txtAsset = Resources.Load<TextAsset>(chapterName + "/" + filename);

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while parsing.
            doc.XmlResolver = null;
            doc.LoadXml(txtAsset.text);

            XmlNodeList dialogue = doc.DocumentElement.GetElementsByTagName("en");
            foreach (XmlElement element in dialogue) {
                allText += element.InnerText + "\r\n";
            }

            XmlNodeList choices = doc.DocumentElement.GetElementsByTagName("choicetext");
            foreach (XmlElement element in choices)
            {
                allText += element.InnerText + "\r\n";
            }

            XmlNodeList thoughts = doc.DocumentElement.GetElementsByTagName("thought");
            foreach (XmlElement element in thoughts)
            {
                allText += element.InnerText + "\r\n";
            }
        }

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.AppendChild(XmlUtils.CreateNode(xmlDoc, "strings", string.Empty));
        xmlDoc.DocumentElement.AppendChild(XmlUtils.CreateNode(xmlDoc, "contents", allText));

        // The output is XML despite its .txt name; all the collected text sits in the one
        // "contents" element.
        xmlDoc.Save(Application.persistentDataPath + "/" + chapterName + "_strings.txt");
    }
}
