/*
 * Lists the inner text of every "set" element in each script file of one episode folder under
 * Resources, and names separately the files that have none. It then saves both lists as one XML
 * document in persistentDataPath. The episode is the dropdown's caption text, and the files are
 * found on disk but read through Resources.Load.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class VariableExtractor : MonoBehaviour
{
    [Header("References")]
    public Dropdown episodeSelector;
    
    public void ExtractVariablesFromEpisode()
    {
        string episodeName = episodeSelector.captionText.text;
        string directoryPath = Application.dataPath + "/Resources/" + episodeName;

        string setVarsContent = "Variables set in episode " + episodeName + ":\r\n";
        string noVarsContent = "* No variables set in these files:\r\n";
        string[] filePaths = Directory.GetFiles(directoryPath);
        foreach (string filePath in filePaths)
        {
            if (filePath.Contains(".meta"))
            {
                continue;
            }

            // As in StringExtractor, every ".xml" in the path is removed, and index 1 below is the
            // name after the episode folder.
            string pathWithoutExtension = string.Join(string.Empty, filePath.Split(new string[] { ".xml" }, System.StringSplitOptions.None));// remove extension
            // As in StringExtractor, this splits on the platform's directory separator.
            string[] parsedFile = pathWithoutExtension.Split(new string[] { episodeName + Path.DirectorySeparatorChar }, System.StringSplitOptions.None);// remove directory path

            string filename = parsedFile[1];

            Debug.Log("Parsing file: " + filename);

            TextAsset txtAsset = Resources.Load<TextAsset>(episodeName + "/" + filename);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(txtAsset.text);

            XmlNodeList setVarNodes = doc.DocumentElement.GetElementsByTagName("set");
            // Each file goes into exactly one of the two lists, depending on whether it has any
            // set element.
            if (setVarNodes.Count > 0)
            {
                setVarsContent += "\r\nFILE: " + filename + "\r\n";
                foreach (XmlElement element in setVarNodes) {
                    // A file "intro" with two set elements adds a blank line, "FILE: intro" and
                    // two lines indented by four spaces.
                    setVarsContent += "    " + element.InnerText + "\r\n";
                }
            }
            else
            {
                noVarsContent += "    " + filename + "\r\n";
            }
        }

        // The two lists are kept in separate child elements, contents_vars and contents_none, of
        // one "strings" root.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.AppendChild(XmlUtils.CreateNode(xmlDoc, "strings", string.Empty));
        xmlDoc.DocumentElement.AppendChild(XmlUtils.CreateNode(xmlDoc, "contents_vars", setVarsContent));
        xmlDoc.DocumentElement.AppendChild(XmlUtils.CreateNode(xmlDoc, "contents_none", noVarsContent));

        xmlDoc.Save(Application.persistentDataPath + "/" + episodeName + "_variables.txt");
    }
}
