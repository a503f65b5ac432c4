// Stand-in for Unity's UnityEngine.UI.ScrollRect: normalized positions computed from the content's and viewport's rectangles, dragging moves the content (clamped), onValueChanged fired in LateUpdate when the content moved.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		[NonSerialized] Vector2 m_Velocity;
		[NonSerialized] bool m_Dragging;
		[NonSerialized] Vector2? m_PrevPosition;

		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		RectTransform ViewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

		public void StopMovement() { m_Velocity = Vector2.zero; }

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
			m_Velocity[axis] = 0f;
		}

		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
		}

		/// <summary>Moves the content by a world-space offset on the enabled axes, kept inside the view unless unrestricted.</summary>
		void MoveContent(Vector2 offset)
		{
			if (content == null)
				return;
			if (!horizontal)
				offset.x = 0f;
			if (!vertical)
				offset.y = 0f;
			Vector3 p = content.position;
			content.position = new Vector3(p.x + offset.x, p.y + offset.y, p.z);
			if (movementType == MovementType.Unrestricted)
				return;
			for (int axis = 0; axis < 2; axis++)
			{
				float n = GetNormalized(axis);
				if (n < 0f || n > 1f)
					SetNormalized(Mathf.Clamp01(n), axis);
			}
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive())
				m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
				return;
			Camera cam = eventData.pressEventCamera;
			Vector2 d = eventData.delta;
			if (cam != null)
			{
				Vector3 a = cam.ScreenToWorldPoint(new Vector3(0f, 0f, 10f)), b = cam.ScreenToWorldPoint(new Vector3(d.x, d.y, 10f));
				d = new Vector2(b.x - a.x, b.y - a.y);
			}
			MoveContent(d);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				m_Dragging = false;
		}

		void LateUpdate()
		{
			if (content == null)
				return;
			Vector2 now = new Vector2(content.position.x, content.position.y);
			if (m_PrevPosition.HasValue && m_PrevPosition.Value != now)
				onValueChanged.Invoke(normalizedPosition);
			m_PrevPosition = now;
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	/// <summary>Values kept only; children are placed where the host puts them.</summary>
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; }
	}
}
