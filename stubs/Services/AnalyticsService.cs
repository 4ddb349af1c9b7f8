// Stand-in for the analytics service: sends nothing, reports each event to the host.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AnalyticsService {
    public static void LogEvent(string _name, Dictionary<string, string> _parameters) {
        string parameters = _parameters == null ? string.Empty : " " + string.Join(", ", _parameters.Select(p => p.Key + "=" + p.Value));
        Engine.Report("analytics: " + _name + parameters);
    }
}
