// Stand-in for the Unity engine's CharacterController: an upright box that moves axis by axis and stops at the boxes of solid colliders.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class ControllerColliderHit
	{
		public CharacterController controller;
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public Vector3 moveDirection;
		public float moveLength;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public class CharacterController : Collider
	{
		const float Eps = 1e-4f;
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>
		/// A writable field in this stub, as is isGrounded; in Unity, velocity and isGrounded are
		/// read-only properties that only Move updates.
		/// </summary>
		public Vector3 velocity;
		public bool isGrounded;
		public CollisionFlags collisionFlags;

		internal override Vector3 BoxCenter { get { return center; } }
		internal override Vector3 BoxSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }

		/// <summary>
		/// This stub moves along x, then z, then y, stopping each axis at the nearest solid box in
		/// the way, with no skin width, step offset or slope limit, unlike Unity's capsule sweep;
		/// OnControllerColliderHit is sent only after the new position is set.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			Vector3 offset = transform.TransformPoint(center) - start;
			Vector3 ext = BoxSize * 0.5f;
			List<Collider> others = new List<Collider>();
			List<Bounds> boxes = new List<Bounds>();
			foreach (Collider c in InScene())
				if (!c.isTrigger && !c.transform.IsChildOf(transform))
				{
					others.Add(c);
					boxes.Add(c.bounds);
				}
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			CollisionFlags flags = CollisionFlags.None;
			Vector3 pos = start;
			int[] order = { 0, 2, 1 };
			foreach (int a in order)
			{
				float d = motion[a];
				if (d == 0f) continue;
				Vector3 min = pos + offset - ext, max = pos + offset + ext;
				bool stopped = false;
				for (int i = 0; i < boxes.Count; i++)
				{
					Bounds b = boxes[i];
					if (!Overlaps(min, max, b, a)) continue;
					if (d > 0f && b.min[a] >= max[a] - Eps && max[a] + d > b.min[a]) { d = b.min[a] - max[a]; stopped = true; }
					else if (d < 0f && b.max[a] <= min[a] + Eps && min[a] + d < b.max[a]) { d = b.max[a] - min[a]; stopped = true; }
				}
				pos[a] += d;
				if (!stopped) continue;
				flags |= a != 1 ? CollisionFlags.Sides : (motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above);
				float face = motion[a] > 0f ? max[a] + d : min[a] + d;
				for (int i = 0; i < boxes.Count; i++)
				{
					Bounds b = boxes[i];
					float near = motion[a] > 0f ? b.min[a] : b.max[a];
					if (Mathf.Abs(near - face) > Eps || !Overlaps(min, max, b, a)) continue;
					ControllerColliderHit hit = new ControllerColliderHit();
					hit.controller = this;
					hit.collider = others[i];
					hit.point = pos + offset;
					hit.point[a] = face;
					hit.normal = Vector3.zero;
					hit.normal[a] = motion[a] > 0f ? -1f : 1f;
					hit.moveDirection = motion.normalized;
					hit.moveLength = motion.magnitude;
					hits.Add(hit);
				}
			}
			transform.position = pos;
			velocity = Time.deltaTime > 0f ? (pos - start) / Time.deltaTime : Vector3.zero;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			collisionFlags = flags;
			foreach (ControllerColliderHit hit in hits)
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			return flags;
		}

		// True when the boxes overlap on the two axes other than skip.
		static bool Overlaps(Vector3 min, Vector3 max, Bounds b, int skip)
		{
			for (int i = 0; i < 3; i++)
				if (i != skip && (b.min[i] >= max[i] - Eps || b.max[i] <= min[i] + Eps)) return false;
			return true;
		}
	}
}
