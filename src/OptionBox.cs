/*
 * Shows a two-button modal choice built from the OptionBox prefab, placed under the first Canvas
 * in the scene. The first button requires an action, and a null one throws ArgumentNullException
 * before anything is created. The second button runs its optional action or only closes. Either
 * button runs its action first, then clears the listeners on both buttons and destroys the box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OptionBox : MonoBehaviour
{
    private const string OPTION_BOX_PREFAB_NAME = "OptionBox";

    #region references
    [Header("References")]
    public Text message;
    public Button button1;
    public Text button1Title;
    public Button button2;
    public Text button2Title;
    #endregion

    public static void Show(string in_message, Action in_button1Action, Action in_button2Action = null, string in_button1Title = "OK", string in_button2Title = "Cancel")
    {
        if (in_button1Action == null)
        {
            throw new ArgumentNullException();
        }

        var _optionPrefab = Resources.Load<OptionBox>(OPTION_BOX_PREFAB_NAME);
        var _instance = Instantiate(_optionPrefab, FindObjectOfType<Canvas>().transform);

        _instance.message.text = in_message;

        _instance.button1Title.text = in_button1Title;
        _instance.button2Title.text = in_button2Title;        
       
        _instance.button1.onClick.AddListener(() =>
        {
            in_button1Action();
            CloseBox(_instance);
        });
        
        if (in_button2Action == null)
        {
            _instance.button2.onClick.AddListener(() =>
            {
                CloseBox(_instance);
            });
        }
        else
        {
            _instance.button2.onClick.AddListener(() =>
            {
                in_button2Action();
                CloseBox(_instance);
            });
        }
    }

    /// <summary>
    /// Both buttons are cleared because either one can close the box. Removing the listeners stops
    /// a second click from firing while the destroy is still pending for the rest of the frame.
    /// </summary>
    private static void CloseBox(OptionBox in_box)
    {
        in_box.button1.onClick.RemoveAllListeners();
        in_box.button2.onClick.RemoveAllListeners();

        Destroy(in_box.gameObject);
    }
}
