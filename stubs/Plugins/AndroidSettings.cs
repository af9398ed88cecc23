// Stand-in for the AndroidSettings plugin: registers the app's settings, kept in PlayerPrefs.
using UnityEngine;

public static class AndroidSettings
{
	public class ToggleSetting
	{
		public string key;

		public bool defaultValue;

		public ToggleSetting(string key, bool defaultValue)
		{
			this.key = key;
			this.defaultValue = defaultValue;
		}
	}

	// Stores the default (1 or 0) when the key has no value yet.
	public static void RegisterSetting(ToggleSetting setting)
	{
		if (!PlayerPrefs.HasKey(setting.key))
		{
			PlayerPrefs.SetInt(setting.key, setting.defaultValue ? 1 : 0);
		}
	}
}
