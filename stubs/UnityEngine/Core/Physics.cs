// Stand-in for Unity's 2D physics, reduced to triggers (engine not available here): Collider2D shapes overlap-tested each frame, OnTriggerEnter2D/Stay2D/Exit2D sent; 3D colliders only for OnMouseDown hits.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		// The shape in world space: segments (a point is a zero-length segment) thickened by a radius,
		// and for solid shapes the outline that contains points.
		internal abstract void Shape(List<Vector2> segs, out float radius, out bool solid);

		internal Vector2 World(Vector2 local)
		{
			return transform.TransformPoint(local + offset);
		}

		internal float ScaleFactor
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			}
		}

		internal Rect WorldBox
		{
			get
			{
				List<Vector2> segs = new List<Vector2>();
				Shape(segs, out float r, out bool solid);
				if (segs.Count == 0)
				{
					return new Rect(0f, 0f, 0f, 0f);
				}
				Vector2 min = segs[0], max = segs[0];
				foreach (Vector2 p in segs)
				{
					min = Vector2.Min(min, p);
					max = Vector2.Max(max, p);
				}
				return Rect.MinMaxRect(min.x - r, min.y - r, max.x + r, max.y + r);
			}
		}

		public Bounds bounds
		{
			get
			{
				Rect r = WorldBox;
				return new Bounds(new Vector3(r.center.x, r.center.y, transform.position.z), new Vector3(r.width, r.height, 0f));
			}
		}

	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override void Shape(List<Vector2> segs, out float radius, out bool solid)
		{
			Vector2 h = size / 2f;
			Vector2 a = World(new Vector2(-h.x, -h.y)), b = World(new Vector2(-h.x, h.y)), c = World(new Vector2(h.x, h.y)), d = World(new Vector2(h.x, -h.y));
			segs.AddRange(new[] { a, b, b, c, c, d, d, a });
			radius = 0f;
			solid = true;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal override void Shape(List<Vector2> segs, out float r, out bool solid)
		{
			Vector2 c = World(Vector2.zero);
			segs.Add(c);
			segs.Add(c);
			r = radius * ScaleFactor;
			solid = true;
		}
	}

	public class EdgeCollider2D : Collider2D
	{
		Vector2[] pts = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		public float edgeRadius { get; set; }

		public Vector2[] points
		{
			get { return (Vector2[])pts.Clone(); }
			set { pts = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public int pointCount { get { return pts.Length; } }
		public int edgeCount { get { return Math.Max(0, pts.Length - 1); } }

		internal override void Shape(List<Vector2> segs, out float radius, out bool solid)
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
			radius = edgeRadius * ScaleFactor;
			solid = false;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal virtual Rect WorldBox { get { return new Rect(0f, 0f, 0f, 0f); } }

		protected Rect Box(Vector3 center, Vector3 size)
		{
			Vector3 h = size / 2f;
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
			for (int i = 0; i < 4; i++)
			{
				Vector2 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, 0f));
				min = Vector2.Min(min, p);
				max = Vector2.Max(max, p);
			}
			return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Rect WorldBox { get { return Box(center, size); } }
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static bool Overlaps(Collider2D a, Collider2D b)
		{
			List<Vector2> segs = new List<Vector2>();
			b.Shape(segs, out float r, out bool solid);
			return Overlap(a, segs.ToArray(), r, solid);
		}

		internal static bool Overlap(Collider2D a, Vector2[] bSegs, float rb, bool bSolid)
		{
			List<Vector2> list = new List<Vector2>();
			a.Shape(list, out float ra, out bool aSolid);
			Vector2[] aSegs = list.ToArray();
			if (aSegs.Length == 0 || bSegs.Length == 0)
			{
				return false;
			}
			if ((aSolid && aSegs.Length > 2 && Inside(aSegs, bSegs[0])) || (bSolid && bSegs.Length > 2 && Inside(bSegs, aSegs[0])))
			{
				return true;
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

		// point inside a closed outline given as segments
		static bool Inside(Vector2[] segs, Vector2 p)
		{
			bool inside = false;
			for (int i = 0; i < segs.Length; i += 2)
			{
				Vector2 a = segs[i], b = segs[i + 1];
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
				{
					inside = !inside;
				}
			}
			return inside;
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
		// first frame, OnTriggerStay2D while they stay, OnTriggerExit2D when they part. Two edges never touch.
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
					if ((a.isTrigger || b.isTrigger) && !(a is EdgeCollider2D && b is EdgeCollider2D) && a.gameObject != b.gameObject && Overlaps(a, b))
					{
						now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
					}
				}
			}
			HashSet<(Collider2D, Collider2D)> before = touching;
			touching = now;
			foreach ((Collider2D a, Collider2D b) in before)
			{
				if (!now.Contains((a, b)) && a && b)
				{
					Notify(a, b, "OnTriggerExit2D");
				}
			}
			foreach ((Collider2D a, Collider2D b) in now)
			{
				if (a && b)
				{
					Notify(a, b, before.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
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
