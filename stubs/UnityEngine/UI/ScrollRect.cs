// Stand-in for Unity's UnityEngine.UI.ScrollRect: normalized positions computed from the content's and the view's rectangles, dragging moves the content (clamped).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content;

		[NonSerialized] bool m_Dragging;

		// No viewport is set: the scroll view's own rectangle is the view.
		RectTransform ViewRect { get { return transform as RectTransform; } }

		// ILayoutElement: the bounds are measured on every access here, so there is nothing to recalculate.
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		// World-space min corner and size of a rectangle (no rotation, as in the app's scroll views).
		static void Bounds(RectTransform rt, out Vector2 min, out Vector2 size)
		{
			Vector3[] c = new Vector3[4];
			rt.GetWorldCorners(c);
			min = new Vector2(Mathf.Min(c[0].x, c[2].x), Mathf.Min(c[0].y, c[2].y));
			size = new Vector2(Mathf.Abs(c[2].x - c[0].x), Mathf.Abs(c[2].y - c[0].y));
		}

		float GetNormalized(int axis)
		{
			if (content == null)
				return 0f;
			Vector2 vMin, vSize, cMin, cSize;
			Bounds(ViewRect, out vMin, out vSize);
			Bounds(content, out cMin, out cSize);
			if (cSize[axis] <= vSize[axis])
				return vMin[axis] > cMin[axis] ? 1f : 0f;
			return (vMin[axis] - cMin[axis]) / (cSize[axis] - vSize[axis]);
		}

		void SetNormalized(float value, int axis)
		{
			if (content == null)
				return;
			Vector2 vMin, vSize, cMin, cSize;
			Bounds(ViewRect, out vMin, out vSize);
			Bounds(content, out cMin, out cSize);
			float hidden = cSize[axis] - vSize[axis];
			float shift = vMin[axis] - value * hidden - cMin[axis];
			if (Mathf.Abs(shift) <= 0.01f)
				return;
			Vector3 p = content.position;
			p[axis] += shift;
			content.position = p;
		}

		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

		/// <summary>Moves the content by a world-space offset, kept inside the view.</summary>
		void MoveContent(Vector2 offset)
		{
			if (content == null)
				return;
			Vector3 p = content.position;
			content.position = new Vector3(p.x + offset.x, p.y + offset.y, p.z);
			for (int axis = 0; axis < 2; axis++)
			{
				float n = GetNormalized(axis);
				if (n < 0f || n > 1f)
					SetNormalized(Mathf.Clamp01(n), axis);
			}
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (IsActive())
				m_Dragging = true;
		}

		// Screen pixels are world units on the overlay canvas.
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsActive())
				return;
			MoveContent(eventData.delta);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			m_Dragging = false;
		}
	}

	/// <summary>Values kept only; children are placed where the host puts them.</summary>
	public class GridLayoutGroup : UIBehaviour
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
	}
}
