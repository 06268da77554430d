/*
 * Wraps Debug.Log so a message prints only when in_allowOutput is true. The colored variants put
 * the text inside rich-text color tags, which the Unity console shows in red, green or yellow.
 */
using UnityEngine;

public class DebugUtils : MonoBehaviour
{
    public static void Log(string in_text, bool in_allowOutput = true)
    {
        if (in_allowOutput)
        {
            Debug.Log(in_text);
        }
    }

    public static void LogRed(string in_text, bool in_allowOutput = true)
    {
        if (in_allowOutput)
        {
            Debug.Log("<color=red>" + in_text + "</color>");
        }
    }

    public static void LogGreen(string in_text, bool in_allowOutput = true)
    {
        if (in_allowOutput)
        {
            Debug.Log("<color=green>" + in_text + "</color>");
        }
    }

    public static void LogYellow(string in_text, bool in_allowOutput = true)
    {
        if (in_allowOutput)
        {
            Debug.Log("<color=yellow>" + in_text + "</color>");
        }
    }
}
