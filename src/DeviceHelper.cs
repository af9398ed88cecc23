/// <summary>
/// Device checks that always report false: never an old device, and antialiasing is never
/// prevented.
/// </summary>
public class DeviceHelper
{
	public static bool IsOldDevice()
	{
		return false;
	}

	public static bool PreventAntialiasing()
	{
		return false;
	}
}
