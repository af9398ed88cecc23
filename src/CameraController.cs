using UnityEngine;

/// <summary>
/// Orbits the main camera round the camera target: one finger turns it, a pinch zooms it, and while
/// enabled it looks at the target from initialDistance times the zoom, within the pitch limits.
/// </summary>
public class CameraController : MonoBehaviour
{
	public GameObject target;
	public float initialDistance = 10f;
	public float minPitch = 7f;
	public float maxPitch = 80f;
	public bool clampYawAngle;
	public float yawLimit = 30f;
	public float heightOffset = 1f;
	public float degreesPerPixel = .25f;
	public float zoomPerPixel = .005f;
	public float minZoom = .5f;
	public float maxZoom = 2f;

	private float yaw;
	private float pitch;
	private float clampedYawCentre;
	private float zoom = 1f;

	/// <summary>
	/// Takes up the camera's pose, so a hand-over from a scripted pan doesn't jump; the yaw limit is
	/// centred here.
	/// </summary>
	void OnEnable()
	{
		Vector3 angles = transform.rotation.eulerAngles;
		yaw = clampedYawCentre = angles.y;
		pitch = angles.x > 180 ? angles.x - 360 : angles.x;
	}

	public Vector3 GetHeightOffsettedPosition(Vector3 position)
	{
		return position + Vector3.up * heightOffset;
	}

	public void FingerGestures_OnDragMove(Vector2 fingerPos, Vector2 delta)
	{
		yaw += delta.x * degreesPerPixel;
		pitch -= delta.y * degreesPerPixel;
	}

	public void FingerGestures_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		// Fingers moving apart bring the camera closer.
		zoom = Mathf.Clamp(zoom - delta * zoomPerPixel, minZoom, maxZoom);
	}

	public void FingerGestures_OnTwoFingerDragMove(Vector2 fingerPos, Vector2 delta)
	{
		pitch -= delta.y * degreesPerPixel;
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		pitch = Mathf.Clamp(pitch, minPitch, maxPitch);
		if (clampYawAngle)
		{
			yaw = Mathf.Clamp(yaw, clampedYawCentre - yawLimit, clampedYawCentre + yawLimit);
		}
		Quaternion rotation = Quaternion.Euler(pitch, yaw, 0);
		transform.rotation = rotation;
		transform.position = GetHeightOffsettedPosition(target.transform.position) - rotation * Vector3.forward * (initialDistance * zoom);
	}
}
