// Stand-in for the analytics plug-in's tracker: nothing is sent, each hit is printed as one line.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string bundleVersion;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void LogScreen(string title)
	{
		Debug.Log("Analytics screen: " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("Analytics event: " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
	}
}
