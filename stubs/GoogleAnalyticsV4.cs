// Stand-in for the Google Analytics plugin, which can't be had here. It is not the plugin and
// sends no hit anywhere: it writes each hit as one line to standard output.
using System;

public class GoogleAnalyticsV4
{
    /// <summary>
    /// Ready without a scene.
    /// </summary>
    public static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Console.WriteLine("GoogleAnalytics: " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
    }
}
