// Stand-in for Unity's UnityEngine.Canvas, CanvasGroup and RectTransformUtility: values kept; screen/rect math over RectTransform corners (a null camera means world = screen pixels, as on a Screen Space Overlay canvas).
using UnityEngine.UI;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
		public float scaleFactor { get; set; } = 1f;

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null)
						root = c;
				}
				return root;
			}
		}

		/// <summary>Layout and geometry are never deferred here, so there is nothing to flush.</summary>
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public sealed class RectTransformUtility
	{
		RectTransformUtility() { }

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			return RectangleContainsScreenPoint(rect, screenPoint, null);
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			return rect != null && ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			if (cam == null)
			{
				worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
				return true;
			}
			worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
			worldPoint.z = rect.position.z;
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
				return false;
			Vector3 local = rect.InverseTransformPoint(world);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
				return new Vector2(worldPoint.x, worldPoint.y);
			Vector3 s = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(s.x, s.y);
		}

		/// <summary>Stand-in only: the camera events on go use (null on an overlay canvas or outside any canvas).</summary>
		internal static Camera EventCameraOf(GameObject go)
		{
			Canvas c = go != null ? go.GetComponentInParent<Canvas>() : null;
			if (c == null)
				return null;
			c = c.rootCanvas;
			return c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera;
		}

		/// <summary>Stand-in only: the screen point at the centre of go's rectangle (its position when it has no RectTransform).</summary>
		internal static Vector2 ScreenCenterOf(GameObject go)
		{
			if (go == null)
				return Vector2.zero;
			RectTransform rt = go.transform as RectTransform;
			if (rt == null)
				return WorldToScreenPoint(EventCameraOf(go), go.transform.position);
			Rect r = rt.rect;
			return WorldToScreenPoint(EventCameraOf(go), rt.TransformPoint(new Vector3(r.center.x, r.center.y, 0f)));
		}
	}
}
