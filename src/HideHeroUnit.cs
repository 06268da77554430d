/*
 * Hides this object once episode two is unlocked, checking at Start and on each status change
 * while enabled; once it is hidden, OnDisable unsubscribes, so it does not reappear.
 */
using UnityEngine;

public class HideHeroUnit : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        UpdateVisibility();
    }

    private void OnEnable()
    {
        AppSettings.onEpisodeTwoStatusChanged += UpdateVisibility;
    }

    private void OnDisable()
    {
        AppSettings.onEpisodeTwoStatusChanged -= UpdateVisibility;
    }

    public void UpdateVisibility()
    {
        base.gameObject.SetActive(!AppSettings.EpisodeTwoUnlocked);
    }
}
