/// <summary>
/// Sets Application.targetFrameRate to 60, or to 30 when IsOldDevice reports an old device, which
/// it never does while it returns false.
/// </summary>
public class FPSHelper
{
	public static void SetTargetFPS()
	{
		int frameRate = 60;
		if (DeviceHelper.IsOldDevice())
		{
			frameRate = 30;
		}
		UnityEngine.Application.targetFrameRate = frameRate;
	}
}
