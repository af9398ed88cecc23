public class FPSHelper
{
	public static void SetTargetFPS()
	{
		int num = 60;
		if (DeviceHelper.IsOldDevice())
		{
			// IsOldDevice always returns false, so the target is always 60.
			num = 30;
		}
		UnityEngine.Application.targetFrameRate = num;
	}
}
