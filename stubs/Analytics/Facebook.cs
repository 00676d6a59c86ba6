// Stand-in for the Facebook SDK's app events: it keeps each event it receives in a list that can
// be read and prints one line per event. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        public class AppEvent
        {
            public string Name;
            public float? ValueToSum;
            public Dictionary<string, object> Parameters;
        }

        public static readonly List<AppEvent> Received = new List<AppEvent>();

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Received.Add(new AppEvent { Name = logEvent, ValueToSum = valueToSum, Parameters = parameters ?? new Dictionary<string, object>() });
            Console.WriteLine("Facebook: " + logEvent + (valueToSum.HasValue ? " sum=" + valueToSum : "")
                + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
        }
    }
}
