/*
 * Builds paths inside Unity's persistent data folder and deletes settings.xml there if the file
 * exists.
 */
using System.IO;
using UnityEngine;

public class FileUtils
{
    public static string GetApplicationDataPath()
    {
        return Application.persistentDataPath + "/";
    }

    public static void DeleteSettingsFile()
    {
        var _path = GetApplicationDataPath() + "settings.xml";

        if (File.Exists(_path))
        {
            File.Delete(_path);
        }
    }
}
