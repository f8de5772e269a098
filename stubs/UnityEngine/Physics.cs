// Unity engine stand-in: colliders, rigidbodies, rays and raycasts. Nothing is simulated; raycasts test rays against
// the boxes of the enabled BoxColliders of active objects (in each box's own space, so rotation and scale count).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct Ray
	{
		Vector3 m_direction;

		public Vector3 origin;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			m_direction = direction.normalized;
		}

		public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }

		public Vector3 GetPoint(float distance) { return origin + m_direction * distance; }

		public override string ToString() { return "Origin: " + origin + ", Dir: " + m_direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}

		public Plane(Vector3 inNormal, float d)
		{
			normal = inNormal.normalized;
			distance = d;
		}

		public Plane(Vector3 a, Vector3 b, Vector3 c)
		{
			normal = Vector3.Cross(b - a, c - a).normalized;
			distance = -Vector3.Dot(normal, a);
		}

		public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(normal, point) + distance; }
		public bool GetSide(Vector3 point) { return GetDistanceToPoint(point) > 0f; }
		public bool SameSide(Vector3 a, Vector3 b) { return GetSide(a) == GetSide(b); }

		// enter: distance along the ray to the plane; false (with enter 0) when parallel or behind the origin.
		public bool Raycast(Ray ray, out float enter)
		{
			float denom = Vector3.Dot(ray.direction, normal);
			float num = -Vector3.Dot(ray.origin, normal) - distance;
			if (Mathf.Abs(denom) < 1e-6f)
			{
				enter = 0f;
				return false;
			}
			enter = num / denom;
			return enter > 0f;
		}
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.value = intVal; return m; }

		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		/// <summary>
		/// Only the six built-in layer names are known here. Any user layer gives an empty name,
		/// and NameToLayer gives -1 for its name. Unity takes these names from the project's layer
		/// settings.
		/// </summary>
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Length ? s_names[layer] : ""; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// The box in the collider's own space, or false for shapes that are not boxes.
		internal virtual bool LocalBox(out Bounds box)
		{
			box = new Bounds();
			return false;
		}

		public Bounds bounds
		{
			get
			{
				Bounds local;
				if (!LocalBox(out local))
					return new Bounds(transform.position, Vector3.zero);
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 c = local.center, e = local.extents;
				Bounds world = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					world.Encapsulate(m.MultiplyPoint3x4(c + corner));
				}
				return world;
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Bounds local;
			if (!LocalBox(out local))
				return false;
			// A box flattened by a zero scale (a touch area scaled by a 2D size) still takes hits, as in Unity: its flat
			// axis gets a hair's thickness along the normal of the other two.
			Matrix4x4 toWorld = transform.localToWorldMatrix;
			for (int i = 0; i < 3; i++)
				if (((Vector3)toWorld.GetColumn(i)).sqrMagnitude == 0f)
					toWorld.SetColumn(i, Vector3.Cross(toWorld.GetColumn((i + 1) % 3), toWorld.GetColumn((i + 2) % 3)).normalized * 1e-3f);
			Matrix4x4 toLocal = toWorld.inverse;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			float t;
			if (d.sqrMagnitude == 0f || !local.IntersectRay(new Ray(o, d), out t))
				return false;
			Vector3 localHit = o + d.normalized * t;
			Vector3 worldHit = toWorld.MultiplyPoint3x4(localHit);
			float dist = Vector3.Distance(ray.origin, worldHit);
			if (dist > maxDistance)
				return false;
			hitInfo.point = worldHit;
			hitInfo.distance = dist;
			// The reversed ray direction stands in for the surface normal. Unity returns the
			// normal of the face that was hit.
			hitInfo.normal = -ray.direction;
			hitInfo.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool LocalBox(out Bounds box)
		{
			box = new Bounds(center, size);
			return true;
		}
	}

	/// <summary>
	/// It has no box, so raycasts here pass through it and its bounds are a point at the transform.
	/// Unity tests the sphere itself.
	/// </summary>
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	/// <summary>
	/// Raycasts here never hit it, and its bounds are a point at the transform. Unity tests the
	/// mesh.
	/// </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;

		// Only the velocity changes (over one 0.02 s physics step); nothing moves the body.
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			// isKinematic is not checked, so a kinematic body's velocity still changes here. Unity
			// applies no force to a kinematic body.
			switch (mode)
			{
			case ForceMode.Force: velocity += force / mass * 0.02f; break;
			case ForceMode.Acceleration: velocity += force * 0.02f; break;
			case ForceMode.Impulse: velocity += force / mass; break;
			default: velocity += force; break;
			}
		}

		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }

		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { }
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;

		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int AllLayers = -1;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray, distance, DefaultRaycastLayers); }

		// Every hit, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				RaycastHit hit;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, distance))
					hits.Add(hit);
			}
			// The sort puts the nearest hit first. Unity's RaycastAll returns hits in no set
			// order, and Physics.Raycast here depends on this order to pick the nearest.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return RaycastAll(new Ray(origin, direction), distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }
		public static bool Raycast(Ray ray, float distance) { RaycastHit h; return Raycast(ray, out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h, float.PositiveInfinity, DefaultRaycastLayers); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit h;
			return Raycast(new Ray(origin, direction), out h, distance, layerMask);
		}
	}
}
