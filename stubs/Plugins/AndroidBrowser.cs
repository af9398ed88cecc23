// Stand-in for the AndroidBrowser plugin: prints the URL it would open.
using UnityEngine;

public static class AndroidBrowser
{
	public static void OpenURL(string url)
	{
		Debug.Log("browser: " + url);
	}
}
