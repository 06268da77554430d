/*
 * Shows a one-button modal alert by loading the AlertBox prefab from Resources and placing a copy
 * under the first Canvas found in the scene. Pressing the button runs the caller's optional
 * action, then removes the listeners and destroys the box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlertBox : MonoBehaviour
{
    private const string ALERT_BOX_PREFAB_NAME = "AlertBox";

    #region references
    [Header("References")]
    public Text message;
    public Button button;
    public Text buttonTitle;
    #endregion

    public static void Show(string in_message, Action in_buttonAction = null, string in_buttonTitle = "OK")
    {
        var _alertPrefab = Resources.Load<AlertBox>(ALERT_BOX_PREFAB_NAME);
        // A Canvas must exist in the scene, because FindObjectOfType returns null otherwise and
        // reading .transform would throw.
        var _instance = Instantiate(_alertPrefab, FindObjectOfType<Canvas>().transform);

        _instance.message.text = in_message;
        _instance.buttonTitle.text = in_buttonTitle;

        if (in_buttonAction != null)
        {
            _instance.button.onClick.AddListener(() =>
            {
                // The caller's action runs before the box is destroyed, so it can still read the
                // box's fields.
                in_buttonAction();
                CloseBox(_instance);
            });
        }
        else
        {
            _instance.button.onClick.AddListener(() =>
            {
                CloseBox(_instance);
            });
        }
    }

    private static void CloseBox(AlertBox in_box)
    {
        in_box.button.onClick.RemoveAllListeners();
        Destroy(in_box.gameObject);
    }
}
