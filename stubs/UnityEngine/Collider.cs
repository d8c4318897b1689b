// Stand-in for the Unity engine: sphere, box and capsule colliders with world-space ray and overlap tests.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center { get; private set; }
		internal Vector3 extents;
		internal Bounds(Vector3 center, Vector3 size) : this() { this.center = center; extents = size / 2; }
		internal Vector3 min { get { return center - extents; } }
		internal Vector3 max { get { return center + extents; } }
		internal bool Intersects(Bounds b)
		{
			Vector3 a0 = min, a1 = max, b0 = b.min, b1 = b.max;
			return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
		}
	}

	// Each shape is a core (a segment for spheres and capsules, a box for boxes) grown by a radius, in world space.
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Bounds bounds
		{
			get
			{
				Vector3 a, b; float r; Seg(out a, out b, out r);
				return new Bounds((a + b) / 2, Abs(b - a) + Vector3.one * (2 * r));
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float t; Vector3 n;
			if (!enabled || !gameObject.active || !Cast(ray.origin, ray.direction, 0, out t, out n) || t > distance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, collider = this };
			return true;
		}

		internal static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
		// World vector of the local unit axis i at local point c (scale and rotation of the hierarchy counted).
		internal Vector3 Axis(Vector3 c, int i)
		{
			return transform.TransformPoint(c + (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward)) - transform.TransformPoint(c);
		}

		internal abstract void Seg(out Vector3 a, out Vector3 b, out float r);
		internal float Pad { get { Vector3 a, b; float r; Seg(out a, out b, out r); return r; } }

		static Vector3 OnSeg(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l = ab.sqrMagnitude;
			return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}

		// Nearest point of the core to p.
		internal virtual Vector3 Closest(Vector3 p) { Vector3 a, b; float r; Seg(out a, out b, out r); return OnSeg(a, b, p); }

		// Smallest t >= 0 with A t^2 + 2B t + C = 0.
		static bool Root(float A, float B, float C, out float t)
		{
			float disc = B * B - A * C;
			t = 0;
			if (A < 1e-12f || disc < 0) return false;
			t = (-B - Mathf.Sqrt(disc)) / A;
			return t >= 0;
		}

		// First entry of the ray o + d t (d unit) into the shape grown by pad; a ray starting inside misses.
		internal virtual bool Cast(Vector3 o, Vector3 d, float pad, out float t, out Vector3 n)
		{
			Vector3 a, b; float r; Seg(out a, out b, out r);
			r += pad; t = float.PositiveInfinity; n = Vector3.zero;
			if ((o - OnSeg(a, b, o)).sqrMagnitude <= r * r) return false;
			float s; Vector3 ab = b - a; float len = ab.magnitude;
			if (len > 1e-6f)
			{
				Vector3 u = ab / len, p = o - a, dq = d - u * Vector3.Dot(d, u), pq = p - u * Vector3.Dot(p, u);
				if (Root(dq.sqrMagnitude, Vector3.Dot(dq, pq), pq.sqrMagnitude - r * r, out s) && Vector3.Dot(p + d * s, u) >= 0 && Vector3.Dot(p + d * s, u) <= len) t = s;
			}
			if (Root(1, Vector3.Dot(d, o - a), (o - a).sqrMagnitude - r * r, out s) && s < t) t = s;
			if (Root(1, Vector3.Dot(d, o - b), (o - b).sqrMagnitude - r * r, out s) && s < t) t = s;
			if (float.IsPositiveInfinity(t)) return false;
			Vector3 h = o + d * t;
			n = (h - OnSeg(a, b, h)).normalized;
			return true;
		}

		// Overlap of the two shapes: alternating nearest points between the cores (exact when one core is a point).
		internal bool Touches(Collider o, Vector3 start)
		{
			Vector3 p = start, q = p;
			for (int i = 0; i < 32; i++)
			{
				Vector3 q2 = o.Closest(p), p2 = Closest(q2);
				bool done = (p2 - p).sqrMagnitude < 1e-12f && (q2 - q).sqrMagnitude < 1e-12f;
				p = p2; q = q2;
				if (done) break;
			}
			float r = Pad + o.Pad;
			return (p - q).sqrMagnitude <= r * r + 1e-9f;
		}

		// The rigidbody this collider moves with: on its object or the nearest ancestor.
		internal Rigidbody Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody b = t.GetComponent<Rigidbody>();
					if (b != null) return b;
				}
				return null;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override void Seg(out Vector3 a, out Vector3 b, out float r)
		{
			a = b = transform.TransformPoint(center);
			r = 0;
			for (int i = 0; i < 3; i++) r = System.Math.Max(r, Axis(center, i).magnitude);
			r *= radius;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		internal int direction = 1;

		internal override void Seg(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 c = transform.TransformPoint(center), u = Axis(center, direction);
			r = radius * System.Math.Max(Axis(center, (direction + 1) % 3).magnitude, Axis(center, (direction + 2) % 3).magnitude);
			float h = System.Math.Max(height * u.magnitude / 2 - r, 0);
			a = c + u.normalized * h;
			b = c - u.normalized * h;
		}
	}

	public class BoxCollider : Collider
	{
		internal Vector3 center;
		public Vector3 size = Vector3.one;

		// World center c, unit axes u and half extents e.
		void Frame(out Vector3 c, Vector3[] u, float[] e)
		{
			c = transform.TransformPoint(center);
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = Axis(center, i);
				u[i] = a.normalized;
				e[i] = a.magnitude * Mathf.Abs(At(size, i)) / 2;
			}
		}

		internal override void Seg(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 c, ext = Vector3.zero; Vector3[] u = new Vector3[3]; float[] e = new float[3];
			Frame(out c, u, e);
			for (int i = 0; i < 3; i++) ext += Abs(u[i] * e[i]);
			a = c - ext; b = c + ext; r = 0;
		}

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 c; Vector3[] u = new Vector3[3]; float[] e = new float[3];
			Frame(out c, u, e);
			Vector3 q = c;
			for (int i = 0; i < 3; i++) q += u[i] * Mathf.Clamp(Vector3.Dot(p - c, u[i]), -e[i], e[i]);
			return q;
		}

		internal override bool Cast(Vector3 o, Vector3 d, float pad, out float t, out Vector3 n)
		{
			Vector3 c; Vector3[] u = new Vector3[3]; float[] e = new float[3];
			Frame(out c, u, e);
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
			n = Vector3.zero; t = 0;
			for (int i = 0; i < 3; i++)
			{
				float p = Vector3.Dot(c - o, u[i]), q = Vector3.Dot(d, u[i]), x = e[i] + pad;
				if (Mathf.Abs(q) < 1e-9f)
				{
					if (Mathf.Abs(p) > x) return false;
					continue;
				}
				float a = (p - x) / q, b = (p + x) / q;
				if (System.Math.Min(a, b) > t0) { t0 = System.Math.Min(a, b); n = q > 0 ? -u[i] : u[i]; }
				t1 = System.Math.Min(t1, System.Math.Max(a, b));
			}
			t = t0;
			return t0 >= 0 && t0 <= t1;
		}
	}
}
