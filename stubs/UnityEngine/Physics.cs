// Stand-in for Unity's engine: colliders, Rigidbody, Collision and Physics (2-D shapes in x, y).
// Each frame every active body (a Rigidbody with an enabled SphereCollider on its object) moves under Physics.gravity
// and its velocity in a few small steps; after each it is pushed out of the other bodies (half each) and out of the
// solid colliders (enabled, no Rigidbody on their object, not isTrigger), and loses the part of its velocity that goes
// into what it touches (or keeps only the way it went, when that is slower), so bodies slide into a pile and come to
// rest. There is no bounce, friction, mass, rotation or z. Touching bodies and solids get OnCollisionEnter once, then
// OnCollisionStay each frame (no OnCollisionExit). Triggers take no part; trigger messages come only from code that
// sends them.
using System;
using System.Collections.Generic;
using V2 = System.Numerics.Vector2;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField]
		bool m_Enabled = true;
		public bool isTrigger;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		// The shape in the x, y plane: world centre, half extents and angle about z (box, radius -1) or radius (circle); false: none.
		internal virtual bool Shape(out Vector2 centre, out Vector2 half, out float radius, out double angle)
		{
			centre = transform.position;
			half = default(Vector2);
			radius = 0;
			angle = 0;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool Shape(out Vector2 centre, out Vector2 half, out float radius, out double angle)
		{
			Vector3 scale = transform.lossyScale;
			centre = transform.TransformPoint(center);
			half = new Vector2(Math.Abs(size.x * scale.x) / 2, Math.Abs(size.y * scale.y) / 2);
			radius = -1;
			angle = transform.eulerAngles.z * Math.PI / 180.0;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override bool Shape(out Vector2 centre, out Vector2 half, out float r, out double angle)
		{
			Vector3 s = transform.lossyScale;
			centre = transform.TransformPoint(center);
			half = default(Vector2);
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			angle = 0;
			return true;
		}
	}

	public class Collision
	{
		readonly Collider m_Collider;

		public Collision(Collider collider)
		{
			m_Collider = collider;
		}

		public Collider collider
		{
			get { return m_Collider; }
		}

		public GameObject gameObject
		{
			get { return m_Collider == null ? null : m_Collider.gameObject; }
		}
	}

	public enum ForceMode
	{
		VelocityChange = 2
	}

	/// <summary>A body that Physics moves each frame when its object has an enabled SphereCollider.</summary>
	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity = Vector3.zero;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange)
				velocity += force;
		}
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			float m = direction.magnitude;
			m_Direction = m > 1e-6f ? direction / m : direction;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
		}

		public Vector3 direction
		{
			get { return m_Direction; }
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal float m_Distance;

		public Collider collider
		{
			get { return m_Collider; }
		}

		public Transform transform
		{
			get { return m_Collider == null ? null : m_Collider.transform; }
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		const int Steps = 4, Rounds = 4;
		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		class Body
		{
			public Rigidbody rigidbody;
			public Collider collider;
			public V2 p, start, before, v;
			public float r;
		}

		class Solid
		{
			public Collider collider;
			public V2 centre, half;
			public float radius, reach;
			public double angle;
		}

		/// <summary>One frame of the simulation (called by the host before Update), then the collision messages.</summary>
		internal static void Step(float dt)
		{
			List<Body> bodies = new List<Body>();
			List<Solid> solids = new List<Solid>();
			foreach (Collider c in Colliders(-1))
			{
				Vector2 centre, half;
				float r;
				double angle;
				if (c.isTrigger || !c.Shape(out centre, out half, out r, out angle))
					continue;
				Rigidbody rb = c.GetComponent<Rigidbody>();
				if (rb == null)
					solids.Add(new Solid { collider = c, centre = new V2(centre.x, centre.y), half = new V2(half.x, half.y), radius = r, angle = angle, reach = r >= 0 ? r : (float)Math.Sqrt(half.x * half.x + half.y * half.y) });
				else if (c is SphereCollider)
					bodies.Add(new Body { rigidbody = rb, collider = c, p = new V2(centre.x, centre.y), start = new V2(centre.x, centre.y), v = new V2(rb.velocity.x, rb.velocity.y), r = r });
			}
			bodies.Sort((a, b) => a.p.Y.CompareTo(b.p.Y));
			float h = dt / Steps;
			V2 g = new V2(gravity.x, gravity.y);
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			for (int step = 0; step < Steps; step++)
			{
				foreach (Body b in bodies)
				{
					b.before = b.p;
					b.v += g * h;
					b.p += b.v * h;
				}
				for (int round = 0; round < Rounds; round++)
				{
					for (int i = 0; i < bodies.Count; i++)
					{
						Body a = bodies[i];
						for (int j = i + 1; j < bodies.Count; j++)
							Separate(a, bodies[j], i, j, round == 0 ? touching : null);
						foreach (Solid s in solids)
							PushOut(a, s, round == 0 ? touching : null);
					}
				}
				foreach (Body b in bodies)
				{
					V2 moved = (b.p - b.before) / h;  // the way it went, if slower than its velocity after the contacts and not back
					if (moved.LengthSquared() < b.v.LengthSquared() && V2.Dot(moved, b.v) >= 0)
						b.v = moved;
				}
			}
			foreach (Body b in bodies)
			{
				b.rigidbody.velocity = new Vector3(b.v.X, b.v.Y, b.rigidbody.velocity.z);
				V2 moved = b.p - b.start;
				b.collider.transform.position += new Vector3(moved.X, moved.Y, 0);
			}
			HashSet<(Collider, Collider)> before = s_Touching;
			s_Touching = touching;
			foreach ((Collider a, Collider b) in touching)
			{
				string message = before.Contains((a, b)) ? "OnCollisionStay" : "OnCollisionEnter";
				Tell(a, b, message);
				Tell(b, a, message);
			}
		}

		internal static void Reset()
		{
			s_Touching = new HashSet<(Collider, Collider)>();
		}

		// Sends the message with a Collision of the other collider to the scripts on the collider's object.
		static void Tell(Collider to, Collider other, string message)
		{
			if (to.m_Destroyed || other.m_Destroyed)
				return;
			foreach (Component c in to.gameObject.m_Components.ToArray())
			{
				if (c is MonoBehaviour && !c.m_Destroyed)
					Host.Send(c, message, new Collision(other));
			}
		}

		// Moves two overlapping bodies apart, half each.
		static void Separate(Body a, Body b, int i, int j, HashSet<(Collider, Collider)> touching)
		{
			V2 d = b.p - a.p;
			float reach = a.r + b.r, dist = d.Length();
			if (Math.Abs(d.X) >= reach || Math.Abs(d.Y) >= reach || dist >= reach)
				return;
			if (touching != null)
				touching.Add((a.collider, b.collider));
			if (dist < 1e-5f)
			{
				double turn = (i * 7 + j * 13) % 360 * Math.PI / 180;  // bodies on one point part in a fixed direction of their own
				d = new V2((float)Math.Cos(turn), (float)Math.Sin(turn)) * 1e-5f;
				dist = 1e-5f;
			}
			V2 n = d / dist, push = n * ((reach - dist) / 2);
			a.p -= push;
			b.p += push;
			float closing = V2.Dot(b.v - a.v, n) / 2;  // they stop moving towards each other
			if (closing < 0)
			{
				a.v += n * closing;
				b.v -= n * closing;
			}
		}

		// Moves a body out of a solid collider along the shortest way.
		static void PushOut(Body a, Solid s, HashSet<(Collider, Collider)> touching)
		{
			float reach = a.r + s.reach;
			if (Math.Abs(a.p.X - s.centre.X) >= reach || Math.Abs(a.p.Y - s.centre.Y) >= reach)
				return;
			V2 local = Turn(a.p - s.centre, -s.angle), outward;
			float depth;
			if (s.radius >= 0)
			{
				float dist = local.Length();
				depth = a.r + s.radius - dist;
				outward = dist < 1e-5f ? new V2(0, 1) : local / dist;
			}
			else
			{
				V2 q = new V2(Math.Max(-s.half.X, Math.Min(s.half.X, local.X)), Math.Max(-s.half.Y, Math.Min(s.half.Y, local.Y)));
				V2 d = local - q;
				float dist = d.Length();
				if (dist > 1e-5f)
				{
					depth = a.r - dist;
					outward = d / dist;
				}
				else
				{
					float dx = s.half.X - Math.Abs(local.X), dy = s.half.Y - Math.Abs(local.Y);  // inside: out by the nearer side
					outward = dx < dy ? new V2(local.X < 0 ? -1 : 1, 0) : new V2(0, local.Y < 0 ? -1 : 1);
					depth = a.r + Math.Min(dx, dy);
				}
			}
			if (depth <= 0)
				return;
			if (touching != null)
				touching.Add((a.collider, s.collider));
			V2 n = Turn(outward, s.angle);
			a.p += n * depth;
			float into = V2.Dot(a.v, n);  // it stops moving into the solid
			if (into < 0)
				a.v -= n * into;
		}

		static V2 Turn(V2 v, double angle)
		{
			double c = Math.Cos(angle), s = Math.Sin(angle);
			return new V2((float)(v.X * c - v.Y * s), (float)(v.X * s + v.Y * c));
		}

		/// <summary>The collider containing the ray origin's x, y that is nearest in z (the distance is not used).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (RaycastHit hit in Cast(ray, distance, -1, true))
			{
				if (!found || hit.m_Point.z < hitInfo.m_Point.z)
					hitInfo = hit;
				found = true;
			}
			return found;
		}

		/// <summary>A ray along +z hits the colliders containing its origin's x, y; another ray hits those its
		/// segment (origin to origin + direction * distance) crosses in x, y. Nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = Cast(ray, distance, layerMask, false);
			hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
			return hits.ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return OverlapSphere(position, radius, -1);
		}

		/// <summary>The colliders whose shape meets the circle of that radius around the position, in x, y.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
			{
				Vector2 centre, half;
				float r;
				double angle;
				if (!c.Shape(out centre, out half, out r, out angle))
					continue;
				Vector2 p = Local(position, centre, angle);
				if (r >= 0 ? p.x * p.x + p.y * p.y <= (r + radius) * (r + radius) : Clamped(p, half) <= radius)
					result.Add(c);
			}
			return result.ToArray();
		}

		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Component c in Host.s_Components)
			{
				Collider col = c as Collider;
				if (col != null && !col.m_Destroyed && col.enabled && (layerMask & (1 << col.gameObject.layer)) != 0 && col.gameObject.activeInHierarchy)
					list.Add(col);
			}
			return list;
		}

		static List<RaycastHit> Cast(Ray ray, float distance, int layerMask, bool pointOnly)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 o = ray.origin, d = ray.direction;
			bool alongZ = pointOnly || Math.Abs(d.x) < 1e-6f && Math.Abs(d.y) < 1e-6f;
			Vector3 end = o + d * distance;
			foreach (Collider c in Colliders(layerMask))
			{
				Vector2 centre, half;
				float r;
				double angle;
				if (!c.Shape(out centre, out half, out r, out angle))
					continue;
				Vector2 a = Local(o, centre, angle);
				Vector3 at = c.transform.position;
				if (alongZ)
				{
					bool inside = r >= 0 ? a.x * a.x + a.y * a.y <= r * r : Math.Abs(a.x) <= half.x && Math.Abs(a.y) <= half.y;
					if (inside)
						hits.Add(new RaycastHit { m_Collider = c, m_Point = new Vector3(o.x, o.y, at.z), m_Distance = Math.Abs(at.z - o.z) });
					continue;
				}
				Vector2 b = Local(end, centre, angle);
				float t = r >= 0 ? SegmentCircle(a, b, r) : SegmentBox(a, b, half);
				if (t >= 0)
				{
					Vector3 p = o + (end - o) * t;
					hits.Add(new RaycastHit { m_Collider = c, m_Point = p, m_Distance = (p - o).magnitude });
				}
			}
			return hits;
		}

		// The point in the shape's frame: relative to its centre, turned back by its angle about z.
		static Vector2 Local(Vector3 p, Vector2 centre, double angle)
		{
			double dx = p.x - centre.x, dy = p.y - centre.y, c = Math.Cos(-angle), s = Math.Sin(-angle);
			return new Vector2((float)(dx * c - dy * s), (float)(dx * s + dy * c));
		}

		// Distance from p to the box of half extents h around the origin (0 inside).
		static float Clamped(Vector2 p, Vector2 h)
		{
			float x = Math.Max(Math.Abs(p.x) - h.x, 0), y = Math.Max(Math.Abs(p.y) - h.y, 0);
			return (float)Math.Sqrt(x * x + y * y);
		}

		// The first fraction of the segment a..b inside the circle of radius r around the origin, or -1.
		static float SegmentCircle(Vector2 a, Vector2 b, float r)
		{
			if (a.x * a.x + a.y * a.y <= r * r)
				return 0;
			double dx = b.x - a.x, dy = b.y - a.y;
			double qa = dx * dx + dy * dy, qb = 2 * (a.x * dx + a.y * dy), qc = a.x * a.x + a.y * a.y - r * r;
			double disc = qb * qb - 4 * qa * qc;
			if (qa < 1e-12 || disc < 0)
				return -1;
			double t = (-qb - Math.Sqrt(disc)) / (2 * qa);
			return t >= 0 && t <= 1 ? (float)t : -1;
		}

		// The first fraction of the segment a..b inside the box of half extents h around the origin, or -1.
		static float SegmentBox(Vector2 a, Vector2 b, Vector2 h)
		{
			double t0 = 0, t1 = 1;
			double[] p = { a.x, a.y }, d = { b.x - a.x, b.y - a.y }, e = { h.x, h.y };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(d[i]) < 1e-12)
				{
					if (Math.Abs(p[i]) > e[i])
						return -1;
					continue;
				}
				double ta = (-e[i] - p[i]) / d[i], tb = (e[i] - p[i]) / d[i];
				if (ta > tb)
				{
					double x = ta;
					ta = tb;
					tb = x;
				}
				t0 = Math.Max(t0, ta);
				t1 = Math.Min(t1, tb);
				if (t0 > t1)
					return -1;
			}
			return (float)t0;
		}
	}
}
