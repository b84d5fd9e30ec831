// Stands in for the Google Analytics plug-in: an analytics service, not rebuilt; it logs each event and screen.
using UnityEngine;

public class GoogleAnalytics
{
    public static readonly GoogleAnalytics Instance = new GoogleAnalytics();

    public void LogEvent(string category, string action) => Debug.Log("Analytics event: " + category + " / " + action);
    public void LogScreen(string name) => Debug.Log("Analytics screen: " + name);
}
