/*
 * Forwards game events to Firebase Analytics, with or without parameters. Parameters come as a
 * dictionary of object, int or double values and are turned into Firebase Parameter entries before
 * the event is logged.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class AnalyticsHandler : Singleton<AnalyticsHandler>
{
    public void RegisterEvent(string eventName)
    {
        FirebaseAnalytics.LogEvent(eventName);
    }
    public void RegisterEvent(string eventName, Dictionary<string,object> eventParameters)
    {
        List<Parameter> parameters = new List<Parameter>();
        foreach(KeyValuePair<string,object> parameter in eventParameters)
        {
            // Object values are sent as text, and a null value throws here before anything is
            // logged.
            parameters.Add(new Parameter(parameter.Key, parameter.Value.ToString()));
        }

        FirebaseAnalytics.LogEvent(eventName, parameters.ToArray());
    }

    public void RegisterEvent(string eventName, Dictionary<string, int> eventParameters)
    {
        List<Parameter> parameters = new List<Parameter>();
        foreach (KeyValuePair<string, int> parameter in eventParameters)
        {
            // Int and double values go out as numeric parameters, not text.
            parameters.Add(new Parameter(parameter.Key, parameter.Value));
        }

        FirebaseAnalytics.LogEvent(eventName, parameters.ToArray());
    }

    public void RegisterEvent(string eventName, Dictionary<string, double> eventParameters)
    {
        List<Parameter> parameters = new List<Parameter>();
        foreach (KeyValuePair<string, double> parameter in eventParameters)
        {
            parameters.Add(new Parameter(parameter.Key, parameter.Value));
        }

        FirebaseAnalytics.LogEvent(eventName, parameters.ToArray());
    }
}
