/*
 * Starts the story script named on the button's label, split at '/' into base URL and file name,
 * from position zero with no music, turns the debug tool off and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugScriptButton : MonoBehaviour
{
    public void LoadGivenScript()
    {
        Text buttonText = base.gameObject.GetComponentInChildren<Text>();
        string[] url = buttonText.text.Split('/');

        SaveFile.BaseURL = url[0];
        SaveFile.Filename = url[1];
        SaveFile.PositionInFile = "0";
        AppGlobal.instance.PlayAudio("none");
        DebugSettings.debugToolActive = false;

        SceneManager.LoadScene("Game");
    }
}
