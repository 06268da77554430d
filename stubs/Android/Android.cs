// Stand-in for the Android permission plugin (PartaGames.Android) and the Google Play expansion-file
// downloader (GooglePlayDownloader). No device or store can be had here: storage permission is not
// granted until GrantPermission, which grants it; the expansion folder lies under
// persistentDataPath, and FetchOBB writes the main expansion file there.
using System;
using System.IO;
using UnityEngine;

namespace PartaGames.Android
{
    public static class PermissionGranterUnity
    {
        static readonly System.Collections.Generic.HashSet<string> GRANTED = new System.Collections.Generic.HashSet<string>();

        public static bool IsPermissionGranted(string in_permission)
        {
            return GRANTED.Contains(in_permission);
        }

        public static void GrantPermission(string in_permission, Action<string, bool> in_callback)
        {
            GRANTED.Add(in_permission);
            in_callback(in_permission, true);
        }
    }
}

public static class GooglePlayDownloader
{
    const string MAIN_FILE = "main.1.obb";
    const string PATCH_FILE = "patch.1.obb";

    public static bool RunningOnAndroid()
    {
        return true;
    }

    public static string GetExpansionFilePath()
    {
        return Path.Combine(Application.persistentDataPath, "obb");
    }

    public static string GetMainOBBPath(string in_expansionFilePath)
    {
        return Existing(in_expansionFilePath, MAIN_FILE);
    }

    public static string GetPatchOBBPath(string in_expansionFilePath)
    {
        return Existing(in_expansionFilePath, PATCH_FILE);
    }

    static string Existing(string in_folder, string in_file)
    {
        if (in_folder == null)
        {
            return null;
        }
        string path = Path.Combine(in_folder, in_file);
        return File.Exists(path) ? path : null;
    }

    public static void FetchOBB()
    {
        string folder = GetExpansionFilePath();
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, MAIN_FILE), "expansion file");
        Debug.Log("Expansion file fetched to " + folder);
    }
}
