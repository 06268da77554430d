using UnityEngine;

// Script to indicate the current save slot

/// <para>@class 	CurrentSlotUI						  				</para>
/// <para>@brief 	Provides feedback about current save slot selection	</para>
/// 
/// @class CurrentSlotUI
///
/// @details Shows a graphical elemet indicating which save slot is currently active

public class CurrentSlotUI : MonoBehaviour
{

    private int _currentSlot;

    [Header("References")]
    [Tooltip("Current slot indicators.")]
    public GameObject[] slotIndicators;


    void Start()
    {
        IndicateCurrentSlot();
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps disabled objects from
        // getting slot updates.
        AppSettings.onSaveSlotUpdated += IndicateCurrentSlot;
    }

    private void OnDisable()
    {
        AppSettings.onSaveSlotUpdated -= IndicateCurrentSlot;
    }

    // Highlight the display of the current slot
    public void IndicateCurrentSlot()
    {
        // Every indicator is turned off first so exactly one stays lit.
        foreach (GameObject slot in slotIndicators)
        {
            slot.SetActive(false);
        }

        _currentSlot = AppSettings.SaveSlot;
        // The slot number is used straight as an index, so it needs one indicator per slot,
        // numbered from 0.
        slotIndicators[_currentSlot].SetActive(true);
    }
}
