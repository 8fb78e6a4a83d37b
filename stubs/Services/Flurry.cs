// Stand-in for the Flurry analytics plug-in (FlurryBinding): records and prints each call.
using System.Collections.Generic;

public static class FlurryBinding
{
    /// <summary>The events logged since start, in order.</summary>
    public static readonly List<string> loggedEvents = new List<string>();

    public static void startSession(string apiKey)
    {
        ServiceCallbacks.Print("Flurry", "startSession", apiKey);
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        ServiceCallbacks.Print("Flurry", "logEvent", eventName, isTimed);
        loggedEvents.Add(eventName);
    }
}
