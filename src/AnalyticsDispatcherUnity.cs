/*
 * Builds a parameter dictionary and sends it as a Unity Analytics custom event. Every overload
 * adds the application version under "App Version".
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsDispatcherUnity : IAnalyticsDispatcheable
{
    public void DispatchAnalytics(string analyticEvent)
    {
        Dictionary<string, object> dic = new Dictionary<string, object> { { "App Version", Application.version } };
        UnityEngine.Analytics.Analytics.CustomEvent(analyticEvent, dic);
    }

    public void DispatchAnalytics<TElement>(string analyticEvent, string[] keys, TElement[] elements)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // Keys and elements are paired by index, so elements must be at least as long as keys. A
        // duplicate key, including "App Version", makes Dictionary.Add throw.
        for (int i = 0; i < keys.Length; i++)
        {
            dic.Add(keys[i], elements[i]);
        }

        dic.Add("App Version", Application.version);

        UnityEngine.Analytics.Analytics.CustomEvent(analyticEvent, dic);

    }

    public void DispatchAnalytics<TElement>(string analyticEvent, string key, TElement element)
    {
        // The collection initializer calls Add, so a key equal to "App Version" throws here as
        // well.
        Dictionary<string, object> dic = new Dictionary<string, object>
        {
            { key, element },
            { "App Version", Application.version }
        };

        UnityEngine.Analytics.Analytics.CustomEvent(analyticEvent, dic);
    }
}
