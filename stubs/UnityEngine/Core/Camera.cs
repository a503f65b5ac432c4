// Stand-in for Unity's UnityEngine.Camera (engine not available here): orthographic/perspective projection over the 1080x1920 screen, nothing drawn.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public sealed class Camera : Behaviour
	{
		static Camera lazyMain;

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.SolidColor;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(0f, 0f, pixelWidth, pixelHeight); } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// The first enabled camera tagged MainCamera; if the scene has none, one made on first use
		// (orthographic, size 5, at the origin looking down +z) that survives scene loads.
		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.FindAll(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera"))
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

		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
		}

		// Screen x/y in pixels, z the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z);
			Vector3 local = new Vector3((p.x / pixelWidth * 2f - 1f) * h * aspect, (p.y / pixelHeight * 2f - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0f)
			{
				return new Vector3(pixelWidth / 2f, pixelHeight / 2f, local.z);
			}
			return new Vector3((local.x / (h * aspect) + 1f) / 2f * pixelWidth, (local.y / h + 1f) / 2f * pixelHeight, local.z);
		}
	}
}
