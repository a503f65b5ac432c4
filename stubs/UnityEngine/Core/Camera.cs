// Stand-in for Unity's UnityEngine.Camera (engine not available here): orthographic projection over the 1080x1920 screen, nothing drawn.

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static Camera lazyMain;

		// Orthographic, size 5 (half the view's height in world units), over the whole screen.
		const float HalfHeight = 5f;

		static float aspect { get { return (float)Screen.width / Screen.height; } }

		// The first enabled camera tagged MainCamera; if the scene has none, one made on first use
		// (orthographic, size 5, at the origin looking down +z) that survives scene loads.
		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.FindAll(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.tag == "MainCamera")
					{
						return c;
					}
				}
				if (lazyMain == null)
				{
					GameObject go = new GameObject("Main Camera");
					go.underConstruction = false;
					go.tag = "MainCamera";
					lazyMain = go.AddComponent<Camera>();
					DontDestroyOnLoad(go);
				}
				return lazyMain;
			}
		}

		internal static void Clear()
		{
			lazyMain = null;
		}

		// Screen x/y in pixels, z the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * HalfHeight * aspect, (p.y / Screen.height * 2f - 1f) * HalfHeight, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3((local.x / (HalfHeight * aspect) + 1f) / 2f * Screen.width, (local.y / HalfHeight + 1f) / 2f * Screen.height, local.z);
		}
	}
}
