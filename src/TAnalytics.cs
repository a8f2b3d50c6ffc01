using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the game's analytic events and social actions to the analytics service, one event each.
/// </summary>
public class TAnalytics : TBehaviour
{
    public void Initialize()
    {
        GameManager.GameAnalyticEvent += LogEvent;
        Debug.Log("TAnalytics Initialized!");
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(category, new Dictionary<string, object>
        {
            { "action", action }, { "label", label }, { "value", value }
        });
    }

    public void LogSocial(string network, string action, string target)
    {
        UnityEngine.Analytics.Analytics.CustomEvent("Social", new Dictionary<string, object>
        {
            { "network", network }, { "action", action }, { "target", target }
        });
    }
}
