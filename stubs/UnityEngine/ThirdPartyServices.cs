// Stand-in for the ad plug-in's Advertisements and Unity Analytics: no ad is shown and nothing is sent; ads shown are counted.
using System.Collections.Generic;
using UnityEngine.Events;

public class Advertisements
{
    private static Advertisements _instance;

    public static Advertisements Instance => _instance ??= new Advertisements();

    public bool WillFail { get; set; }
    public int RewardedVideosShown { get; private set; }

    public void ShowRewardedVideo(UnityAction<bool> completeMethod)
    {
        RewardedVideosShown++;
        completeMethod?.Invoke(!WillFail);
    }

    internal static void ResetState() => _instance = null;
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) { }
    }
}
