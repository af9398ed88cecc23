/*
 * Shared builders for the scenes and prefabs: Obj makes and parents an object, and Box, Cam,
 * Widget and Button build on it, so they share its layer and transform rules.
 */
using UnityEngine;

// What the scene and prefab builders share: plain objects, boxes, cameras, widgets and buttons.
public static class SceneKit {
	public static GameObject Obj(string name, Transform parent, Vector3 localPosition) {
		GameObject go = new GameObject(name);
		// Under a parent, the object takes the parent's layer, identity local rotation and unit
		// scale. With no parent it keeps the default layer, which is why prefab builders set 13
		// themselves.
		if (parent != null) {
			go.layer = parent.gameObject.layer;
			go.transform.parent = parent;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		// This is set after parenting, so the position is relative to the parent.
		go.transform.localPosition = localPosition;
		return go;
	}

	public static GameObject Box(string name, Transform parent, Vector3 localPosition, Vector3 size, Color color) {
		GameObject go = Obj(name, parent, localPosition);
		go.AddComponent<BoxCollider>().size = size;
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { color = color };
		return go;
	}

	public static Camera Cam(string name, int cullingMask, float depth, float orthographicSize) {
		Camera camera = Obj(name, null, Vector3.zero).AddComponent<Camera>();
		camera.cullingMask = cullingMask;
		camera.depth = depth;
		// A size of 0 gives a perspective camera, as both main cameras use.
		camera.orthographic = orthographicSize > 0;
		camera.orthographicSize = orthographicSize;
		return camera;
	}

	public static T Widget<T>(string name, Transform parent, Vector3 localPosition, Vector3 scale) where T : UIWidget {
		GameObject go = Obj(name, parent, localPosition);
		go.transform.localScale = scale;
		return go.AddComponent<T>();
	}

	// A sprite with a unit collider (scaled with it) that sends function to target on a click.
	public static GameObject Button(string name, Transform parent, Vector3 localPosition, Vector3 scale, GameObject target, string function) {
		GameObject go = Widget<UISprite>(name, parent, localPosition, scale).gameObject;
		go.AddComponent<BoxCollider>().size = Vector3.one;
		// With function null, no UIButtonMessage is added and target is ignored; such buttons are
		// wired by their own component instead.
		if (function != null) {
			UIButtonMessage message = go.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = function;
		}
		return go;
	}
}
