/*
 * Counts down a demo period by checking the clock every 60 seconds through LeanTween. Once the end
 * time has passed, it raises DemoTimeUp, which erases all save slots.
 */
using System;
using UnityEngine;

public static class DemoTimer
{
    private static DateTime _timerStopsAt;
    private const float SECONDS_BETWEEN_TICKS = 60f;

    public static event Action DemoTimeUp;

    public static void StartDemoTimer(int in_minutes)
    {
        _timerStopsAt = DateTime.Now + new TimeSpan(0, in_minutes, 0);
        // Removing before adding keeps a repeated start from subscribing the eraser twice.
        DemoTimeUp -= SaveFile.EraseAllSaveSlots;
        DemoTimeUp += SaveFile.EraseAllSaveSlots;

        TimerTick();
    }

    private static void TimerTick()
    {
        if (DateTime.Now >= _timerStopsAt)
        {
            // Once the event fires, no further tick is scheduled.
            _timerStopsAt = DateTime.MinValue;
            DemoTimeUp();
        }
        else
        {
            LeanTween.delayedCall(SECONDS_BETWEEN_TICKS, TimerTick);
        }
    }
}
