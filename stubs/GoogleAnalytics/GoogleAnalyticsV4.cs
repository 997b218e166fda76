// Stand-in for the Google Analytics V4 plugin: events are written to the log.
public class GoogleAnalyticsV4
{
    public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        UnityEngine.Debug.Log(string.Format("Analytics event: {0} / {1} / {2} / {3}", eventCategory, eventAction, eventLabel, value));
    }
}
