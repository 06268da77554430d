/*
 * Copies the precompiled script assets named in PopulateDebugScriptButtons.PRECOMPILED_FILE_NAMES
 * from Resources into a new time-stamped folder under the user's Personal folder, one .xml file
 * per name.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DebugExportScripts : MonoBehaviour
{
    public void ExportScripts()
    {
        // The invariant-culture timestamp has spaces and slashes turned into dashes and colons
        // dropped, so the folder name holds no path separators.
        string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + "/Scripts-Exported-" + DateTime.Now.ToString(CultureInfo.InvariantCulture).Replace(" ", "-").Replace("/", "-").Replace(":", string.Empty) + "/";
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
            // The episode subfolders are made only when the folder is new, and the scripts are
            // written to the folder's top level, not into them.
            for (int i = Configuration.FIRST_EPISODE_NUMBER; i <= Configuration.LAST_EPISODE_NUMBER; i++)
            {
                Directory.CreateDirectory(folder + "episode" + i);
            }
        }

        foreach (string fileName in PopulateDebugScriptButtons.PRECOMPILED_FILE_NAMES)
        {
            // This entry is skipped, so no Resources load is tried for it.
            if (fileName.Equals("Scroll View Spacer"))
            {
                continue;
            }

            TextAsset xml = Resources.Load<TextAsset>(fileName);
            File.WriteAllText(folder + fileName + ".xml", xml.text);
        }
    }
}
