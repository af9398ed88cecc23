// Stand-in for the AppRater plugin: prints when it would ask for a rating.
using UnityEngine;

public static class AppRater
{
	public static void ShowAfterDelay(float delay, int daysUntilPrompt, int launchesUntilPrompt)
	{
		Debug.Log("rater: would ask in " + delay + " s (" + daysUntilPrompt + ", " + launchesUntilPrompt + ")");
	}
}
