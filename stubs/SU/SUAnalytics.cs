// Stand-in for the SU analytics service: logs what it is asked to record.
using UnityEngine;

public class SUAnalytics
{
	public void LogEvent(string category, string action, long value)
	{
		Debug.Log("Analytics event " + category + " " + action + " " + value);
	}

	public void LogScreen(string screen)
	{
		Debug.Log("Analytics screen " + screen);
	}
}
