// Stand-in for Firebase Analytics: events are logged as "[Firebase] event name k=v ..." and kept in a list; nothing is sent. Not the real library.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Firebase.Analytics
{
    /// <summary>One event parameter: a name and a string, long or double value.</summary>
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public override string ToString()
        {
            return Name + "=" + System.Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// LogEvent logs one line and appends to the test-visible static Events list (emptied on
    /// Engine.Resetting).
    /// </summary>
    public static class FirebaseAnalytics
    {
        /// <summary>A logged event.</summary>
        public class LoggedEvent
        {
            public string Name { get; internal set; }
            public IList<Parameter> Parameters { get; internal set; }

            public override string ToString()
            {
                var text = new StringBuilder(Name);
                foreach (var parameter in Parameters)
                {
                    text.Append(' ').Append(parameter);
                }
                return text.ToString();
            }
        }

        public static readonly List<LoggedEvent> Events = new List<LoggedEvent>();

        static FirebaseAnalytics()
        {
            Engine.Resetting += () => Events.Clear();
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var logged = new LoggedEvent { Name = name, Parameters = new List<Parameter>(parameters ?? new Parameter[0]).AsReadOnly() };
            Events.Add(logged);
            Debug.Log("[Firebase] event " + logged);
        }
    }
}
