// Stand-in for the NatCam plug-in (NatCamU.Core, .UI, .Utilities, .Dispatch; no device camera here): plays a blank preview Texture2D, raises OnStart once per Play and OnFrame each frame, keeps focus points.
using System;
using System.Collections.Generic;
using UnityEngine;
using NatCamU.Dispatch;

namespace NatCamU.Core
{
	public delegate void PreviewCallback();

	public enum ResolutionPreset { FullHD, HD }

	public enum Orientation : byte { Rotation_0 = 0 }

	public sealed class DeviceCamera
	{
		static DeviceCamera rear;
		public static DeviceCamera RearCamera => rear ?? (rear = new DeviceCamera());

		/// <summary>Preview size in pixels (landscape, as the sensor delivers it).</summary>
		public Vector2 PreviewResolution { get; private set; } = new Vector2(1280, 720);
		public Vector2 PhotoResolution { get; private set; } = new Vector2(1280, 720);
		public float Framerate { get; private set; } = 30;
		/// <summary>The last focus point, normalised to 0..1 of the screen.</summary>
		public Vector2 FocusPoint { get; private set; } = new Vector2(0.5f, 0.5f);

		public void SetPreviewResolution(ResolutionPreset preset) => PreviewResolution = Size(preset);
		public void SetPhotoResolution(ResolutionPreset preset) => PhotoResolution = Size(preset);
		public void SetFramerate(float framerate) => Framerate = framerate;
		public void SetFocus(Vector2 viewportPoint) => FocusPoint = viewportPoint;

		static Vector2 Size(ResolutionPreset preset) => preset == ResolutionPreset.FullHD ? new Vector2(1920, 1080) : new Vector2(1280, 720);
	}

	public static class NatCam
	{
		public static event PreviewCallback OnStart;
		public static event PreviewCallback OnFrame;

		public static DeviceCamera Camera { get; set; }
		/// <summary>The preview frame (blank black, the camera's preview size) while the camera is running.</summary>
		public static Texture2D Preview { get; private set; }
		static bool playing, started;

		public static void Play()
		{
			int w = (int)Camera.PreviewResolution.x, h = (int)Camera.PreviewResolution.y;
			if (Preview == null || Preview.width != w || Preview.height != h)
			{
				Preview = new Texture2D(w, h);
				Color32[] black = new Color32[w * h];
				for (int i = 0; i < black.Length; i++)
					black[i] = new Color32(0, 0, 0, 255);
				Preview.SetPixels32(black);
				Preview.Apply();
			}
			started = false;
			playing = true;
			NatCamDriver.Ensure();
		}

		/// <summary>Stops the camera, drops the preview and clears the OnStart/OnFrame subscribers.</summary>
		public static void Release()
		{
			playing = false;
			started = false;
			Preview = null;
			OnStart = null;
			OnFrame = null;
		}

		// Called by the driver every frame while playing: OnStart on the first frame after Play, then OnFrame.
		internal static void Tick()
		{
			if (!playing)
				return;
			if (!started)
			{
				started = true;
				OnStart?.Invoke();
			}
			if (playing)
				OnFrame?.Invoke();
		}
	}

	/// <summary>The hidden object that stands for the native camera's frame loop; created on first use, kept across scenes.</summary>
	internal sealed class NatCamDriver : MonoBehaviour
	{
		static NatCamDriver instance;
		internal static readonly List<MainDispatch> Dispatchers = new List<MainDispatch>();

		internal static void Ensure()
		{
			if (instance != null)
				return;
			GameObject go = new GameObject("NatCam");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<NatCamDriver>();
		}

		void Update()
		{
			NatCam.Tick();
			foreach (MainDispatch d in Dispatchers.ToArray())
				d.Run();
		}
	}
}

namespace NatCamU.Core.UI
{
	/// <summary>NatCam's preview component (the scenes hold one; src only keeps a reference to it).</summary>
	public class NatCamPreview : MonoBehaviour
	{
	}
}

namespace NatCamU.Core.Utilities
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class CoreDocAttribute : Attribute
	{
		public CoreDocAttribute(string description) { }
	}

	public static class Doc
	{
		public const string RD1 = "The render dispatcher, used to issue the native plugin's render event every frame.";
		public const string RD2 = "Initialize the render dispatcher.";
		public const string RD3 = "Ignores the action; the render dispatcher only runs its own render event.";
	}

	public static class Utilities
	{
		public static bool Verbose = false;

		public static void LogVerbose(string message)
		{
			if (Verbose)
				Debug.Log("NatCam Logging: " + message);
		}
	}
}

namespace NatCamU.Dispatch
{
	/// <summary>Runs dispatched actions on the main thread, once or (repeat) every frame, from the NatCam driver's Update.</summary>
	public class MainDispatch
	{
		readonly List<Action> once = new List<Action>(), repeating = new List<Action>();

		public MainDispatch()
		{
			NatCamU.Core.NatCamDriver.Ensure();
			NatCamU.Core.NatCamDriver.Dispatchers.Add(this);
		}

		public virtual void Dispatch(Action action, bool repeat = false)
		{
			if (action == null)
				return;
			lock (once)
				(repeat ? repeating : once).Add(action);
		}

		internal void Run()
		{
			Action[] actions;
			lock (once)
			{
				actions = new Action[once.Count + repeating.Count];
				once.CopyTo(actions);
				repeating.CopyTo(actions, once.Count);
				once.Clear();
			}
			foreach (Action a in actions)
				a();
		}
	}
}
