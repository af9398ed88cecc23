// Stand-in for NGUI's NGUITools: the helper calls the game makes.
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	// A new child of parent, on its layer, holding a T widget.
	public static T AddWidget<T>(GameObject parent) where T : UIWidget
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.layer = parent.layer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go.AddComponent<T>();
	}
}
