// Stand-in for Unity's UnityEngine.Canvas and RectTransformUtility: screen/rect math over RectTransforms (world = screen pixels, as on a Screen Space Overlay canvas).

namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
	}

	// Every canvas here is Screen Space Overlay: screen points are world points, no camera.
	public sealed class RectTransformUtility
	{
		RectTransformUtility() { }

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			return rect != null && rect.rect.Contains(ScreenToLocal(rect, screenPoint));
		}

		/// <summary>Stand-in only: a screen point in rect's local space.</summary>
		internal static Vector2 ScreenToLocal(RectTransform rect, Vector2 screenPoint)
		{
			Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			return new Vector2(local.x, local.y);
		}

		/// <summary>Stand-in only: the screen point at the centre of go's rectangle (its position when it has no RectTransform).</summary>
		internal static Vector2 ScreenCenterOf(GameObject go)
		{
			if (go == null)
				return Vector2.zero;
			RectTransform rt = go.transform as RectTransform;
			if (rt == null)
				return go.transform.position;
			Rect r = rt.rect;
			return rt.TransformPoint(new Vector3(r.center.x, r.center.y, 0f));
		}
	}
}
