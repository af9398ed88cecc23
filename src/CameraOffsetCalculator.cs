/*
 * Keeps the camera's offset from the followed target, measured only while the target is nearly
 * still and starting at (0,7,7).
 */
using UnityEngine;

public class CameraOffsetCalculator : MonoBehaviour {


	public MoveToTargetPosition cameraTarget;
	Vector3 lastFoundOffset=new Vector3(0,7,7);

	void Update () {
		if(cameraTarget != null && cameraTarget.target && cameraTarget.isKindOfStill)
		{
			lastFoundOffset = camera.transform.position-cameraTarget.target.transform.position;
		}
	}

	public Vector3 GetOffset(){
		return lastFoundOffset;
	}
}
