// Stand-in for UnityEngine.Analytics (Unity Analytics): CustomEvent logs the event and keeps it in Analytics.Events; nothing is sent. Not the real library.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
    }

    public static class Analytics
    {
        // One sent custom event: its name and a copy of its parameters, in the caller's order.
        public sealed class LoggedEvent
        {
            public string Name { get; }
            public IReadOnlyList<KeyValuePair<string, object>> Data { get; }

            public LoggedEvent(string name, IReadOnlyList<KeyValuePair<string, object>> data)
            {
                Name = name;
                Data = data;
            }

            public object this[string key]
            {
                get
                {
                    foreach (var kv in Data)
                        if (kv.Key == key)
                            return kv.Value;
                    return null;
                }
            }

            public override string ToString()
            {
                return Name + " {" + string.Join(",", Data.Select(kv => kv.Key + "=" + Format(kv.Value))) + "}";
            }
        }

        // Test-visible: every custom event since the start or the last Engine.Reset.
        public static readonly List<LoggedEvent> Events = new List<LoggedEvent>();

        static Analytics()
        {
            Engine.Resetting += () => Events.Clear();
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null
                ? new List<KeyValuePair<string, object>>()
                : eventData.ToList();
            var e = new LoggedEvent(customEventName, data);
            Events.Add(e);
            Debug.Log("[Analytics] " + e);
            return AnalyticsResult.Ok;
        }

        private static string Format(object value)
        {
            if (value == null)
                return "null";
            if (value is bool b)
                return b ? "true" : "false";
            if (value is float f)
                return f.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (value is double d)
                return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return value.ToString();
        }
    }
}
