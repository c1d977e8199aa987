// A plain stand-in for the Unity engine: colliders as world boxes, rays, rigidbodies that move by
// their velocity and fall under gravity, joints that reach their target at once, trigger and
// collision events, and Camera.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		internal override bool IsEnabled { get { return isEnabled; } }
		public bool isTrigger { get; set; }

		// The collider's box in its own space; the world box is its 8 corners through the transform.
		internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.zero); } }
		public Bounds bounds { get { return Mesh.ToWorld(LocalBox, transform.localToWorldMatrix); } }

		internal bool Live { get { return !destroyed && isEnabled && owner != null && owner.activeInHierarchy; } }

		// The nearest Rigidbody on this object or a parent.
		internal Rigidbody attached
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		// As in Unity, a ray that starts inside the box does not hit it.
		public virtual bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			if (!Live) return false;
			Bounds b = bounds;
			float distance;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out distance) || distance > maxDistance) return false;
			Vector3 p = ray.GetPoint(distance), lo = b.min, hi = b.max;
			float[] gaps = { Math.Abs(p.x - lo.x), Math.Abs(p.x - hi.x), Math.Abs(p.y - lo.y), Math.Abs(p.y - hi.y), Math.Abs(p.z - lo.z), Math.Abs(p.z - hi.z) };
			Vector3[] normals = { Vector3.left, Vector3.right, Vector3.down, Vector3.up, Vector3.back, Vector3.forward };
			int side = 0;
			for (int i = 1; i < 6; i++) if (gaps[i] < gaps[side]) side = i;
			hit.point = p;
			hit.distance = distance;
			hit.normal = normals[side];
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBox { get { return new Bounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * (2f * radius)); } }
	}

	public class MeshCollider : Collider
	{
		Mesh assigned;
		public Mesh sharedMesh { get { return assigned; } set { assigned = value; } }

		// The assigned mesh, or else the one on this object's MeshFilter.
		Mesh Shape
		{
			get
			{
				if (assigned != null) return assigned;
				MeshFilter filter = GetComponent<MeshFilter>();
				return filter != null ? filter.sharedMesh : null;
			}
		}
		internal override Bounds LocalBox { get { Mesh m = Shape; return m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.zero); } }

		// Ray against the mesh's triangles in world space, nearest hit. As in Unity, a triangle is hit
		// only from its front (the side Cross(b - a, c - a) faces), so a ray from inside a closed
		// mesh hits nothing.
		public override bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Mesh m = Shape;
			if (!Live || m == null) return false;
			float boxDistance;
			if (!bounds.IntersectRay(ray, out boxDistance) || boxDistance > maxDistance) return false;
			Matrix4x4 w = transform.localToWorldMatrix;
			// A mirroring transform turns the winding over.
			bool mirrored = Vector3.Dot(Vector3.Cross(w.MultiplyVector(Vector3.right), w.MultiplyVector(Vector3.up)), w.MultiplyVector(Vector3.forward)) < 0;
			Vector3[] v = m.rawVertices;
			Vector3[] world = new Vector3[v.Length];
			for (int i = 0; i < v.Length; i++) world[i] = w.MultiplyPoint(v[i]);
			int[] t = m.rawTriangles;
			Vector3 o = ray.origin, d = ray.direction;
			float best = maxDistance;
			bool found = false;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				if (t[i] >= world.Length || t[i + 1] >= world.Length || t[i + 2] >= world.Length) continue;
				Vector3 a = world[t[i]], e1 = world[t[i + 1]] - a, e2 = world[t[i + 2]] - a;
				Vector3 n = Vector3.Cross(e1, e2);
				if (mirrored) n = -n;
				if (Vector3.Dot(n, d) >= 0) continue;
				// Moller-Trumbore.
				Vector3 p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-12f) continue;
				float inv = 1f / det;
				Vector3 s = o - a;
				float u = Vector3.Dot(s, p) * inv;
				if (u < 0f || u > 1f) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float vv = Vector3.Dot(d, q) * inv;
				if (vv < 0f || u + vv > 1f) continue;
				float dist = Vector3.Dot(e2, q) * inv;
				if (dist <= 0f || dist > best) continue;
				best = dist;
				found = true;
				hit.point = o + d * dist;
				hit.distance = dist;
				hit.normal = n.normalized;
			}
			return found;
		}
	}

	public class WheelCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float brakeTorque { get; set; }
		internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * (2f * radius)); } }

		// Its box overlaps a solid collider that belongs to another root.
		public bool isGrounded
		{
			get
			{
				if (!Live) return false;
				Bounds b = bounds;
				Transform root = transform.root;
				foreach (Collider c in Player.Live<Collider>())
					if (c != this && c.enabled && !c.isTrigger && c.transform.root != root && c.bounds.Intersects(b)) return true;
				return false;
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public Vector3 centerOfMass { get; set; }

		// Mass 1: a force changes the velocity by itself.
		public void AddForce(Vector3 force) { velocity += force; }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			float distance = away.magnitude;
			if (distance > explosionRadius) return;
			velocity += away.normalized * (explosionForce * (explosionRadius > 0 ? 1f - distance / explosionRadius : 1f));
		}
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }

		// Gravity, plainly: until one of its solid colliders rests on (or sinks a hair into) a solid
		// collider of another root below it, the body falls, and it lands on the nearest.
		internal void Fall(float dt, List<Collider> live, Bounds[] boxes, Rigidbody[] bodies)
		{
			const float hair = 0.001f;
			float gap = float.MaxValue;
			for (int i = 0; i < live.Count; i++)
				if (bodies[i] == this && !live[i].isTrigger)
					for (int j = 0; j < live.Count; j++)
					{
						Bounds a = boxes[i], b = boxes[j];
						if (!live[j].isTrigger && live[j].transform.root != transform.root && b.max.y <= a.max.y && a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.z <= b.max.z && a.max.z >= b.min.z)
							gap = Math.Min(gap, a.min.y - b.max.y);
					}
			Vector3 v = velocity;
			if (gap <= 0) v.y = Math.Max(v.y, 0);
			else v.y = Math.Max(v.y - 9.81f * dt, -(gap + hair) / dt);
			velocity = v;
		}
	}

	// The target is reached at once: RotateObjects sets the same rotation as localRotation when it
	// has no joint, so the joint's object takes it as its local rotation.
	public class ConfigurableJoint : Component
	{
		Quaternion target = Quaternion.identity;
		public Quaternion targetRotation { get { return target; } set { target = value; transform.localRotation = value; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		// An unordered pair of colliders, compared by reference.
		struct Pair : IEquatable<Pair>
		{
			public Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a); }
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		static readonly HashSet<Pair> ignored = new HashSet<Pair>();
		// Pairs that touched last step, and whether that was as triggers.
		static Dictionary<Pair, bool> touching = new Dictionary<Pair, bool>();

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Player.Live<Collider>())
			{
				if (!c.enabled) continue;
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max;
				Vector3 nearest = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
				if ((nearest - position).sqrMagnitude <= radius * radius) list.Add(c);
			}
			return list.ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			Pair p = new Pair(collider1, collider2);
			if (ignore) { ignored.Add(p); touching.Remove(p); }
			else ignored.Remove(p);
		}

		internal static void Simulate(float dt)
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Player.Live<Collider>()) if (c.enabled) live.Add(c);
			int n = live.Count;
			Bounds[] boxes = new Bounds[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++) { boxes[i] = live[i].bounds; bodies[i] = live[i].attached; }
			foreach (Rigidbody r in Player.Live<Rigidbody>())
			{
				if (r.isKinematic) continue;
				// A joint holds its body to the one it hangs on.
				if (r.GetComponent<ConfigurableJoint>() == null) r.Fall(dt, live, boxes, bodies);
				if (r.velocity != Vector3.zero) r.transform.position += r.velocity * dt;
			}
			// The moves change the boxes.
			for (int i = 0; i < n; i++) boxes[i] = live[i].bounds;

			if (ignored.Count > 0) ignored.RemoveWhere(p => p.a.destroyed || p.b.destroyed);

			Dictionary<Pair, bool> now = new Dictionary<Pair, bool>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					Collider a = live[i], b = live[j];
					// Unity needs a rigidbody on one side, and the colliders of one body do not meet.
					if (bodies[i] == null && bodies[j] == null || bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
					if (ReferenceEquals(a.owner, b.owner) || !boxes[i].Intersects(boxes[j])) continue;
					Pair p = new Pair(a, b);
					if (ignored.Contains(p)) continue;
					now[p] = a.isTrigger || b.isTrigger;
				}

			Dictionary<Pair, bool> before = touching;
			touching = now;
			foreach (KeyValuePair<Pair, bool> e in before)
				if (!now.ContainsKey(e.Key)) Notify(e.Key, e.Value, "Exit");
			foreach (KeyValuePair<Pair, bool> e in now)
				Notify(e.Key, e.Value, before.ContainsKey(e.Key) ? "Stay" : "Enter");
		}

		static void Notify(Pair p, bool trigger, string phase)
		{
			if (trigger)
			{
				Send(p.a, "OnTrigger" + phase, p.b);
				Send(p.b, "OnTrigger" + phase, p.a);
				return;
			}
			Send(p.a, "OnCollision" + phase, Hit(p.a, p.b));
			Send(p.b, "OnCollision" + phase, Hit(p.b, p.a));
		}

		// What `self` is told: the other collider and one contact in the middle of the overlap,
		// its normal pointing from the other towards self along the axis of least overlap.
		static Collision Hit(Collider self, Collider other)
		{
			Bounds a = self.bounds, b = other.bounds;
			Vector3 lo = new Vector3(Mathf.Max(a.min.x, b.min.x), Mathf.Max(a.min.y, b.min.y), Mathf.Max(a.min.z, b.min.z));
			Vector3 hi = new Vector3(Mathf.Min(a.max.x, b.max.x), Mathf.Min(a.max.y, b.max.y), Mathf.Min(a.max.z, b.max.z));
			Vector3 depth = hi - lo, away = a.center - b.center, normal;
			if (depth.x <= depth.y && depth.x <= depth.z) normal = new Vector3(away.x < 0 ? -1 : 1, 0, 0);
			else if (depth.y <= depth.z) normal = new Vector3(0, away.y < 0 ? -1 : 1, 0);
			else normal = new Vector3(0, 0, away.z < 0 ? -1 : 1);
			ContactPoint contact = new ContactPoint { point = (lo + hi) * 0.5f, normal = normal };
			return new Collision { collider = other, rigidbody = other.destroyed ? null : other.attached, contacts = new[] { contact } };
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void Send(Collider c, string message, object arg)
		{
			if (c.owner == null || c.owner.destroyed) return;
			GameObject self = c.owner;
			Rigidbody body = c.attached;
			Player.SendMessage(self, message, arg);
			if (body != null && !ReferenceEquals(body.gameObject, self) && !body.gameObject.destroyed) Player.SendMessage(body.gameObject, message, arg);
		}
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		// Screen pixels from the bottom left; the camera looks along its +z with a vertical fov.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float w = Math.Max(1, Screen.width), h = Math.Max(1, Screen.height);
			float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			Vector3 local = new Vector3((2f * position.x / w - 1f) * tan * w / h, (2f * position.y / h - 1f) * tan, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}
	}
}
