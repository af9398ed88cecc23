using UnityEngine;

/// <summary>
/// Calculates and sets the rectangle on camera so it fits into the specified viewport, regardless of aspect ratio.
/// Example use: having a camera that will always display a part of the world the same size, regardless of resolution.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera)), AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera that should be used to determine the scale (point (0,0,0) to viewport (1,1) distance).
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Viewport target. Make this X and Y align and the camera rect will be adjusted to fit.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Viewport target. Make this X and Y align and the camera rect will be adjusted to fit.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Orthographic size the camera would have if the viewport covered the full screen height.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	/// <summary>
	/// Falls back to the main camera when no source camera is assigned.
	/// </summary>
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Runs in LateUpdate so the markers' positions for this frame are final. Does nothing unless
	/// both markers are set.
	/// </summary>
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Get the screen positions for the two transforms
			Vector3 vTL = sourceCamera.WorldToScreenPoint(topLeft.position);
			// Screen y grows upward, so bottomRight gives the rect's y. For example, on 800x600
			// with topLeft at (200,450) and bottomRight at (600,150), the rect is (0.25, 0.25,
			// 0.5, 0.5).
			Vector3 vBR = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Transform the screen values into the 0-1 range used by the camera
			Rect rect = new Rect(
				vTL.x / Screen.width,
				vBR.y / Screen.height,
				(vBR.x - vTL.x) / Screen.width,
				(vTL.y - vBR.y) / Screen.height);

			// Calculate the expected height of the camera
			float size = fullSize * rect.height;

			// If it's a mismatch, update the camera's position and size
			if (rect != mCam.rect) mCam.rect = rect;
			// Size scales with the rect's height, so a fullSize of 1 at half height gives 0.5.
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
