/*
 * Draws a Bounds as twelve red debug lines, taking the box corners in t's local space and
 * transforming them into world space.
 */
using UnityEngine;

public class DrawingUtils : MonoBehaviour
{
	public static void DrawBounds(Bounds bounds, Transform t)
	{
		// Points 1 to 4 are the top corners (+y) and 5 to 8 the bottom ones; odd numbers are +x,
		// and 1, 2, 5 and 6 are +z.
		Vector3 point1 = t.TransformPoint(bounds.center + bounds.extents);
		Vector3 point2 = t.TransformPoint(bounds.center + Vector3.Scale(bounds.extents, new Vector3(-1f, 1f, 1f)));
		Vector3 point3 = t.TransformPoint(bounds.center + Vector3.Scale(bounds.extents, new Vector3(1f, 1f, -1f)));
		Vector3 point4 = t.TransformPoint(bounds.center + Vector3.Scale(bounds.extents, new Vector3(-1f, 1f, -1f)));
		Vector3 point5 = t.TransformPoint(bounds.center + Vector3.Scale(bounds.extents, new Vector3(1f, -1f, 1f)));
		Vector3 point6 = t.TransformPoint(bounds.center + Vector3.Scale(bounds.extents, new Vector3(-1f, -1f, 1f)));
		Vector3 point7 = t.TransformPoint(bounds.center + Vector3.Scale(bounds.extents, new Vector3(1f, -1f, -1f)));
		Vector3 point8 = t.TransformPoint(bounds.center + Vector3.Scale(bounds.extents, new Vector3(-1f, -1f, -1f)));
		// The first four lines run along x, the next four along z and the last four along y; each
		// lasts one frame, so the box shows only while this is called every frame.
		Debug.DrawLine(point2, point1, Color.red);
		Debug.DrawLine(point6, point5, Color.red);
		Debug.DrawLine(point4, point3, Color.red);
		Debug.DrawLine(point8, point7, Color.red);
		Debug.DrawLine(point2, point4, Color.red);
		Debug.DrawLine(point1, point3, Color.red);
		Debug.DrawLine(point6, point8, Color.red);
		Debug.DrawLine(point5, point7, Color.red);
		Debug.DrawLine(point2, point6, Color.red);
		Debug.DrawLine(point1, point5, Color.red);
		Debug.DrawLine(point4, point8, Color.red);
		Debug.DrawLine(point3, point7, Color.red);
	}
}
