using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Selecting tabs from full screen menus (example, the in-game Game Panel).
/// Assumes number of tabButtons matches number of tabMenus exactly.
/// Example: Game Menu -> About -> (Credits, Fonts)
///          Game Menu -> Languages -> (Localize, Persist)
/// </summary>
public class SwapTabs : MonoBehaviour
{
    [Header ("UI Child References")]
    public Button[] tabButtons;
    public GameObject[] tabMenus;

    private int _currentTab;

    /// ///////////////////////////////////////////////////////////////////////////

    public void Start ()
    {
        // Starts on the first active menu; if none is active it stays at 0.
        for (int i = 0; i < tabMenus.Length; i++)
        {
            if (tabMenus [i].activeInHierarchy)
            {
                _currentTab = i;
                break;
            }
        }
    }

    public void SelectTab (int in_tabIndex)
    {
        // Moves the tab button last among its siblings so it draws above the other tabs.
        tabButtons [in_tabIndex].GetComponent <RectTransform> ().SetSiblingIndex (tabButtons.Length - 1);

        // Only the tracked tab is hidden, so at most one menu stays active.
        tabMenus [_currentTab].SetActive (false);
        tabMenus [in_tabIndex].SetActive (true);

        _currentTab = in_tabIndex;
    }
}
