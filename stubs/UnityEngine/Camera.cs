// Stand-in for the Unity engine's Camera: perspective and orthographic projection between world, viewport and screen; renders only its background colour.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		float fixedAspect;

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (GameObject go in Engine.SceneObjects())
					if (go.activeInHierarchy)
						foreach (Camera c in go.GetComponents<Camera>())
							if (c.enabled) list.Add(c);
				return list.ToArray();
			}
		}

		// Width over height of the view; follows the pixel rect until set.
		public float aspect
		{
			get { return fixedAspect > 0f ? fixedAspect : (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); }
			set { fixedAspect = value; }
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); }
		}
		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }

		// Half width and half height of the view at distance z along the camera's forward.
		Vector2 HalfView(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 h = HalfView(l.z);
			return new Vector3(0.5f + 0.5f * l.x / h.x, 0.5f + 0.5f * l.y / h.y, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 h = HalfView(position.z);
			Vector3 l = new Vector3((position.x * 2f - 1f) * h.x, (position.y * 2f - 1f) * h.y, position.z);
			return transform.position + transform.rotation * l;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		// The ray starts on the near plane; orthographic rays all run along forward.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : (near - transform.position).normalized;
			return new Ray(near, dir);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		public void Render()
		{
			if (targetTexture != null) targetTexture.Fill(backgroundColor);
		}
	}
}
