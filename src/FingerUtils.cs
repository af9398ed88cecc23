using UnityEngine;

public static class FingerUtils
{
	/// <summary>
	/// True when the finger's ray through the camera hits the object's collider.
	/// </summary>
	public static bool tryPickObjectWithCamera(GameObject obj, Vector2 fingerPos, Camera camera)
	{
		RaycastHit hit;
		return obj.collider.Raycast(camera.ScreenPointToRay(fingerPos), out hit, 1000f);
	}

	/// <summary>
	/// The world point under the finger at the object's depth along the camera's view.
	/// </summary>
	public static Vector3 GetWorldPosWithCamera(Vector2 fingerPos, Camera camera, GameObject obj)
	{
		float depth = Vector3.Dot(obj.transform.position - camera.transform.position, camera.transform.rotation * Vector3.forward);
		return camera.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, depth));
	}
}
