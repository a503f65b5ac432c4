// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine not available here): hierarchy, sibling order, local/world math, rect layout.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp = Vector3.zero;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;

		internal virtual Vector3 GetLocalPosition() { return lp; }
		internal virtual void SetLocalPosition(Vector3 v) { lp = v; }

		public Vector3 localPosition
		{
			get { return GetLocalPosition(); }
			set { SetLocalPosition(value); }
		}

		public Quaternion localRotation
		{
			get { return lr; }
			set { lr = value; }
		}

		public Vector3 localScale
		{
			get { return ls; }
			set { ls = value; }
		}

		public Vector3 position
		{
			get { return parentTr == null ? localPosition : parentTr.TransformPoint(localPosition); }
			set { localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTr == null ? lr : parentTr.rotation * lr; }
			set { lr = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// This stub gives localEulerAngles only a getter, unlike Unity, where it can also be set
		/// to change localRotation.
		/// </summary>
		public Vector3 localEulerAngles
		{
			get { return lr.eulerAngles; }
		}

		public Vector3 lossyScale
		{
			get { return parentTr == null ? ls : Vector3.Scale(parentTr.lossyScale, ls); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + lr * Vector3.Scale(ls, p);
			return parentTr == null ? local : parentTr.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentTr == null ? p : parentTr.InverseTransformPoint(p);
			return Unscale(Quaternion.Inverse(lr) * (inParent - localPosition), ls);
		}

		static Vector3 Unscale(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		// Moves along the object's own axes (rotation only), as Unity's Space.Self does.
		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Rotate(Vector3 axis, float angle)
		{
			lr = lr * Quaternion.AngleAxis(angle, axis);
		}

		public Transform parent
		{
			get { return parentTr; }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this || (p != null && p.IsChildOf(this)))
			{
				return;
			}
			if (ReferenceEquals(p, null) || p.destroyed)
			{
				p = null;
			}
			bool was = go.activeInHierarchy;
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			if (parentTr != null)
			{
				parentTr.children.Remove(this);
			}
			parentTr = p;
			if (p != null)
			{
				p.children.Add(this);
			}
			if (worldPositionStays)
			{
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = Unscale(ws, ps);
				position = wp;
			}
			bool now = go.activeInHierarchy;
			if (!was && now)
			{
				Engine.Activate(go);
			}
			else if (was && !now)
			{
				Engine.Deactivate(go);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTr != null)
				{
					t = t.parentTr;
				}
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return children[index];
		}

		// Finds a child by name, or by a path of names joined with '/'.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
				{
					if (c.go.name == part)
					{
						found = c;
						break;
					}
				}
				if (found == null)
				{
					return null;
				}
				t = found;
			}
			return t;
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentTr)
			{
				if (t == p)
				{
					return true;
				}
			}
			return false;
		}

		public int GetSiblingIndex()
		{
			return parentTr == null ? Engine.RootIndex(go) : parentTr.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			// A root object keeps its place in this stub, unlike Unity, which reorders it among
			// the scene's root objects.
			if (parentTr == null)
			{
				return;
			}
			List<Transform> list = parentTr.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		// Swaps this transform for another (Transform -> RectTransform) keeping place, values and children.
		internal void ReplaceWith(Transform other)
		{
			other.go = go;
			other.parentTr = parentTr;
			other.lr = lr;
			other.ls = ls;
			other.SetLocalPosition(lp);
			if (parentTr != null)
			{
				parentTr.children[parentTr.children.IndexOf(this)] = other;
			}
			foreach (Transform c in children)
			{
				c.parentTr = other;
				other.children.Add(c);
			}
			children.Clear();
			go.components[go.components.IndexOf(this)] = other;
			go.tr = other;
			Engine.Register(other);
			destroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 anchorMinField = new Vector2(0.5f, 0.5f);
		Vector2 anchorMaxField = new Vector2(0.5f, 0.5f);
		Vector2 pivotField = new Vector2(0.5f, 0.5f);
		internal Vector2 anchoredPos = Vector2.zero;
		internal Vector2 size = new Vector2(100f, 100f);

		public Vector2 anchorMin { get { return anchorMinField; } set { anchorMinField = value; } }
		public Vector2 anchorMax { get { return anchorMaxField; } set { anchorMaxField = value; } }
		public Vector2 pivot { get { return pivotField; } set { pivotField = value; } }
		public Vector2 anchoredPosition { get { return anchoredPos; } set { anchoredPos = value; } }
		public Vector2 sizeDelta { get { return size; } set { size = value; } }

		Rect ParentRect
		{
			get
			{
				RectTransform p = parentTr as RectTransform;
				return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
			}
		}

		// The point in the parent's space that anchoredPosition is measured from.
		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 a = anchorMinField + Vector2.Scale(anchorMaxField - anchorMinField, pivotField);
				return pr.position + Vector2.Scale(pr.size, a);
			}
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 p = AnchorReference + anchoredPos;
			return new Vector3(p.x, p.y, lp.z);
		}

		internal override void SetLocalPosition(Vector3 v)
		{
			anchoredPos = new Vector2(v.x, v.y) - AnchorReference;
			lp = new Vector3(v.x, v.y, v.z);
		}

		public Rect rect
		{
			get
			{
				Vector2 s = Vector2.Scale(ParentRect.size, anchorMaxField - anchorMinField) + size;
				return new Rect(-pivotField.x * s.x, -pivotField.y * s.y, s.x, s.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPos - Vector2.Scale(size, pivotField); }
			set
			{
				Vector2 offset = value - offsetMin;
				size -= offset;
				anchoredPos += Vector2.Scale(offset, Vector2.one - pivotField);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPos + Vector2.Scale(size, Vector2.one - pivotField); }
			set
			{
				Vector2 offset = value - offsetMax;
				size += offset;
				anchoredPos += Vector2.Scale(offset, pivotField);
			}
		}

		// bottom-left, top-left, top-right, bottom-right
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
			}
		}

	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
