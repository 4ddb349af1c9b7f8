using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the game's events to the analytics service.
/// </summary>
public class AnalyticsManager : MonoBehaviour {
    public void LogEvent (string _name) {
        LogEvent(_name, null);
    }

    public void LogEvent (string _name, Dictionary<string, string> _parameters) {
        AnalyticsService.LogEvent(_name, _parameters);
    }
}
