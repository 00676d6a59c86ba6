// Stand-in for the Tenjin SDK's connection: it keeps each event it receives, with its value or
// null, in a list that can be read and prints one line per event. Nothing is sent anywhere.
using System;
using System.Collections.Generic;

public class BaseTenjin
{
    /// <summary>
    /// The key names the app to the service; the stand-in sends nothing, so it only takes it.
    /// </summary>
    public BaseTenjin(string apiKey)
    {
    }

    public readonly List<KeyValuePair<string, string>> Received = new List<KeyValuePair<string, string>>();

    public void SendEvent(string eventName)
    {
        SendEvent(eventName, null);
    }

    public void SendEvent(string eventName, string eventValue)
    {
        Received.Add(new KeyValuePair<string, string>(eventName, eventValue));
        Console.WriteLine("Tenjin: " + eventName + (eventValue == null ? "" : " " + eventValue));
    }
}
