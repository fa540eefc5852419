// Stand-in for the engine's own state between runs: resets the recorded state of the UI, rendering, audio and ad stand-ins.
namespace UnityEngine
{
    internal static class StandInResets
    {
        internal static void ResetAll()
        {
            Advertisements.ResetState();
            Analytics.Analytics.ResetState();
            QualitySettings.ResetState();
            Resources.ResetState();
            EventSystems.EventSystem.current = null;
        }
    }
}
