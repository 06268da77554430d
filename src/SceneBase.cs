using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base for every scene controller. It provides navigation, the Android back-button hook, and
/// bootstrapping of AppGlobal.
/// </summary>
public class SceneBase : MonoBehaviour
{
    #region Scene Base References
    /// <summary>
    /// Subclasses set this. When it is null, the back or Escape key does nothing.
    /// </summary>
    protected Action androidBackButtonCallback;

    [Header("Scene Base References")]
    public GameObject debugTool;

    #endregion

    /*************************
     * MonoBehaviour Methods *
     *************************/

    // Called when object is being initialized
    private void Awake()
    {
        //Scenes are loaded individually by default when run from the editor
        //If we're running on Android, that means that AppGlobal wasn't loaded first and the normal app settings aren't set
        if (FindObjectOfType<AppGlobal>() == null)
        {
            Debug.Log("Creating app global");
            //Create the app global programmatically. Creating it as public variable causes all code to fail when we build
            //because Unity is still seeing it as a scene.
            GameObject globalPrefab = Resources.Load<GameObject>("AppGlobal");
            Instantiate(globalPrefab);
        }
        // Hidden on entry whatever its state in the scene file. Needs debugTool to be assigned or
        // this throws.
        debugTool.SetActive(false);
    }

    /********************
     * Scene Management *
     ********************/

    ///Load character customization scene
    public virtual void GoToCharacter()
    {
        SceneManager.LoadScene(Scenes.CHARACTER);
    }

    ///Load episode selection scene
    public virtual void GoToEpisodes()
    {
        SceneManager.LoadScene(Scenes.EPISODES);
    }

    ///Load game scene
    public virtual void GoToGame()
    {
        SceneManager.LoadScene(Scenes.GAME);
    }

    ///Load main menu scene
    public virtual void GoToMainMenu()
    {
        SceneManager.LoadScene(Scenes.MAIN_MENU);
    }

    ///Load options scene
    public virtual void GoToOptions()
    {
        SceneManager.LoadScene(Scenes.OPTIONS);
    }

    ///Load save slots scene in load save mode
    public virtual void GoToSaveSlots()
    {
        SceneManager.LoadScene(Scenes.SAVE_SLOTS);
    }

    ///Load save slots scene in new save mode
    public virtual void GoToSelectSlots()
    {
        SceneManager.LoadScene(Scenes.SELECT_SLOT);
    }

    // Update is called once per frame
    void Update()
    {
        // On Android the back button reports as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (androidBackButtonCallback != null)
            {
                androidBackButtonCallback();
            }
        }
    }
}
