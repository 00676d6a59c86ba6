// Stand-in for the Firebase Analytics SDK: it keeps each event it receives in a list that can be
// read and prints one line per event. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string name, long value) : this(name, (object)value) { }

        public Parameter(string name, double value) : this(name, (object)value) { }

        public Parameter(string name, string value) : this(name, (object)value) { }

        Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<KeyValuePair<string, Parameter[]>> Received = new List<KeyValuePair<string, Parameter[]>>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Received.Add(new KeyValuePair<string, Parameter[]>(name, parameters));
            Console.WriteLine("Firebase: " + name + " " + string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value)));
        }
    }
}
