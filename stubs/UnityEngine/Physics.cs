// Stand-in for the Unity engine's Physics raycasts: rays tested against the enabled colliders of active scene objects, each treated as a box.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		/// <summary>
		/// This always gives the collider's transform, unlike Unity, which gives the attached
		/// Rigidbody's transform when there is one.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Collider.InScene())
			{
				RaycastHit h;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, distance) && (!found || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The collider's box in its transform's local space.
		internal virtual Vector3 BoxCenter { get { return Vector3.zero; } }
		/// <summary>
		/// A collider type that does not override these is tested as a unit cube at its transform,
		/// whatever its shape. In Unity, each collider type is tested against its own shape.
		/// </summary>
		internal virtual Vector3 BoxSize { get { return Vector3.one; } }

		internal static List<Collider> InScene()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Collider c in go.GetComponents<Collider>())
						if (c.enabled) list.Add(c);
			return list;
		}

		// World axis-aligned box around the transformed corners.
		public Bounds bounds
		{
			get
			{
				Vector3 min = Vector3.one * float.PositiveInfinity, max = -min;
				Vector3 c = BoxCenter, e = BoxSize * 0.5f;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// Slab test in the collider's local space; a ray starting inside the box misses it.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 c = BoxCenter, e = BoxSize * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float side = 0f;
			for (int i = 0; i < 3; i++)
			{
				float lo = c[i] - e[i] - o[i], hi = c[i] + e[i] - o[i];
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (lo > 0f || hi < 0f) return false;
					continue;
				}
				float t1 = lo / d[i], t2 = hi / d[i], s = -1f;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; side = s; }
				if (t2 < tmax) tmax = t2;
			}
			if (axis < 0 || tmin > tmax || tmin < 0f || tmin > distance) return false;
			Vector3 n = Vector3.zero;
			n[axis] = side;
			hitInfo.point = ray.origin + ray.direction * tmin;
			hitInfo.normal = transform.TransformDirection(n);
			hitInfo.distance = tmin;
			hitInfo.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Vector3 BoxCenter { get { return center; } }
		internal override Vector3 BoxSize { get { return size; } }
	}
}
