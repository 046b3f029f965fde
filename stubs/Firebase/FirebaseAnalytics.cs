// Stand-in for the Firebase Analytics service: each logged event is recorded and printed; nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        internal readonly string Name;
        internal readonly object Value;

        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }

        public override string ToString() { return Name + "=" + Value; }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>Every logged event with its parameters, in order (tests read this).</summary>
        internal static readonly List<KeyValuePair<string, Parameter[]>> logged = new List<KeyValuePair<string, Parameter[]>>();

        public static void LogEvent(string name) { LogEvent(name, new Parameter[0]); }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            logged.Add(new KeyValuePair<string, Parameter[]>(name, parameters));
            Debug.Log("[Analytics] " + name + (parameters.Length > 0 ? " " + string.Join(", ", parameters.Select(p => p.ToString())) : ""));
        }
    }
}
