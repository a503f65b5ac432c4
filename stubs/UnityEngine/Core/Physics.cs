// Stand-in for Unity's 2D physics, reduced to triggers (engine not available here): Collider2D shapes overlap-tested each frame, OnTriggerEnter2D sent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }

		// The shape in world space: segments (a point is a zero-length segment) thickened by a radius.
		internal abstract void Shape(List<Vector2> segs, out float radius);

		internal Vector2 World(Vector2 local)
		{
			return transform.TransformPoint(local);
		}

		internal float ScaleFactor
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal override void Shape(List<Vector2> segs, out float r)
		{
			Vector2 c = World(Vector2.zero);
			segs.Add(c);
			segs.Add(c);
			r = radius * ScaleFactor;
		}
	}

	public class EdgeCollider2D : Collider2D
	{
		Vector2[] pts = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		public Vector2[] points
		{
			get { return (Vector2[])pts.Clone(); }
			set { pts = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		internal override void Shape(List<Vector2> segs, out float radius)
		{
			for (int i = 0; i + 1 < pts.Length; i++)
			{
				segs.Add(World(pts[i]));
				segs.Add(World(pts[i + 1]));
			}
			if (pts.Length == 1)
			{
				segs.Add(World(pts[0]));
				segs.Add(World(pts[0]));
			}
			radius = 0f;
		}
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static bool Overlaps(Collider2D a, Collider2D b)
		{
			List<Vector2> segs = new List<Vector2>();
			b.Shape(segs, out float rb);
			Vector2[] bSegs = segs.ToArray();
			List<Vector2> list = new List<Vector2>();
			a.Shape(list, out float ra);
			Vector2[] aSegs = list.ToArray();
			if (aSegs.Length == 0 || bSegs.Length == 0)
			{
				return false;
			}
			for (int i = 0; i < aSegs.Length; i += 2)
			{
				for (int j = 0; j < bSegs.Length; j += 2)
				{
					if (SegmentDistance(aSegs[i], aSegs[i + 1], bSegs[j], bSegs[j + 1]) <= ra + rb)
					{
						return true;
					}
				}
			}
			return false;
		}

		static float PointDistance(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float len = ab.sqrMagnitude;
			float t = len == 0f ? 0f : Mathf.Clamp01(Vector2.Dot(p - a, ab) / len);
			return (p - (a + ab * t)).magnitude;
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		static float SegmentDistance(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
			if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
			{
				return 0f;
			}
			return Math.Min(Math.Min(PointDistance(a, c, d), PointDistance(b, c, d)), Math.Min(PointDistance(c, a, b), PointDistance(d, a, b)));
		}

		// Each frame: pairs of enabled colliders, one a trigger, that overlap get OnTriggerEnter2D the
		// first frame they do. Two edges never touch.
		internal static void Step()
		{
			List<Collider2D> all = new List<Collider2D>();
			foreach (Object o in Engine.FindAll(typeof(Collider2D)))
			{
				Collider2D c = (Collider2D)o;
				if (c.isActiveAndEnabled)
				{
					all.Add(c);
				}
			}
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					// Unlike Unity, a pair is tested and reported here with no Rigidbody2D on
					// either object; only the trigger flag, the edge-to-edge rule and the
					// shared-GameObject rule decide which pairs count.
					if ((a.isTrigger || b.isTrigger) && !(a is EdgeCollider2D && b is EdgeCollider2D) && a.gameObject != b.gameObject && Overlaps(a, b))
					{
						now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
					}
				}
			}
			HashSet<(Collider2D, Collider2D)> before = touching;
			touching = now;
			// Only entries are reported here: unlike Unity, no OnTriggerStay2D is sent for a pair
			// that was also in before, and no OnTriggerExit2D for a pair that dropped out of now.
			foreach ((Collider2D a, Collider2D b) in now)
			{
				if (a && b && !before.Contains((a, b)))
				{
					Notify(a, b, "OnTriggerEnter2D");
				}
			}
		}

		static void Notify(Collider2D a, Collider2D b, string message)
		{
			Messages.Send(a.gameObject, message, b);
			if (a && b)
			{
				Messages.Send(b.gameObject, message, a);
			}
		}

		internal static void Forget(Component c)
		{
			if (c is Collider2D col)
			{
				touching.RemoveWhere(p => p.Item1 == (object)col || p.Item2 == (object)col);
			}
		}

		internal static void Clear()
		{
			touching.Clear();
		}

	}
}
