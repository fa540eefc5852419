/*
 * A serializable countdown measured in wall-clock UTC ticks, not game time, so the time that
 * passes while the app is paused still counts. RemainTime is the duration minus the elapsed
 * seconds, clamped to [0, duration]. It reads 0 before StartExecute, so a span that was never
 * started is already elapsed.
 */
using System;
using UnityEngine;

namespace PG.Timespan
{
    [Serializable]
    public class Timespan
    {
        [SerializeField] private float duration;
        [SerializeField] private long startTicks;
        [SerializeField] private bool started;

        public Timespan(float seconds)
        {
            duration = seconds;
        }

        public bool IsElapsed => RemainTime <= 0f;

        public float RemainTime => started
            ? Mathf.Clamp(duration - (float) TimeSpan.FromTicks(DateTime.UtcNow.Ticks - startTicks).TotalSeconds, 0f, duration)
            : 0f;

        public void StartExecute()
        {
            startTicks = DateTime.UtcNow.Ticks;
            started = true;
        }

        public void ContinueExecute()
        {
            // If the stored start lies in the future, the remaining time would sit clamped at the
            // full duration; resetting the start to now begins the countdown again.
            if (started && startTicks > DateTime.UtcNow.Ticks)
                startTicks = DateTime.UtcNow.Ticks;
        }
    }
}
