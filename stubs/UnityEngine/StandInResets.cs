// Stand-in for the engine's own state between runs: resets the recorded state of the quality-settings and ad stand-ins.
namespace UnityEngine
{
    internal static class StandInResets
    {
        internal static void ResetAll()
        {
            Advertisements.ResetState();
            QualitySettings.ResetState();
        }
    }
}
