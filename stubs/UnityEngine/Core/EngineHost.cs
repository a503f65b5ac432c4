// Stand-in only (no Unity counterpart): the host's handle on the engine stand-in: scene table, resources, frame loop, reset, log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();

		public static string DataPath = Path.Combine(Path.GetTempPath(), "garment-app-data");
		public static string PickedFile;
		public static Action<string> Log = Console.WriteLine;

		// Raised by Reset, so other parts of the stand-in can clear their state.
		internal static event Action Resetting;

		internal static void Write(string line)
		{
			(Log ?? Console.WriteLine)(line);
		}

		// build index = order added
		public static void AddScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void ClearScenes()
		{
			scenes.Clear();
		}

		public static void AddResource(string path, Object asset)
		{
			if (asset is GameObject go)
			{
				AsPrefab(go);
			}
			Resources.assets[Resources.Normalize(path)] = asset;
		}

		// Marks go and its hierarchy as an asset: never updated or found, no lifecycle; Instantiate copies it.
		public static GameObject AsPrefab(GameObject go)
		{
			Engine.MakeAsset(go);
			return go;
		}

		// One frame: input, Start, Update, coroutines, LateUpdate, triggers, end of frame,
		// destroys, scene load, time step.
		public static void Frame()
		{
			if (Engine.inFrame)
			{
				return;
			}
			Engine.inFrame = true;
			try
			{
				Engine.Commit();
				SceneManagement.SceneManager.ProcessPending();
				Input.BeginFrame();
				foreach (Component c in Engine.components.ToArray())
				{
					if (c is MonoBehaviour mb && mb.awoken && !mb.started && mb.isActiveAndEnabled)
					{
						mb.started = true;
						object r = Engine.Call(mb, "Start");
						if (r is System.Collections.IEnumerator routine && mb.isActiveAndEnabled)
						{
							mb.StartCoroutine(routine);
						}
					}
				}
				CallEnabled("Update");
				Coroutines.ResumePhase();
				CallEnabled("LateUpdate");
				Physics2D.Step();
				CallOnCameras("OnPostRender");
				Coroutines.EndOfFramePhase();
				Engine.ProcessDestroys();
				SceneManagement.SceneManager.ProcessPending();
				Time.Advance();
				Engine.Compact();
			}
			finally
			{
				Engine.inFrame = false;
			}
		}

		static void CallEnabled(string method)
		{
			foreach (Component c in Engine.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled)
				{
					Engine.Call(mb, method);
				}
			}
		}

		static void CallOnCameras(string method)
		{
			foreach (Component c in Engine.components.ToArray())
			{
				if (c is Camera cam && cam.isActiveAndEnabled)
				{
					foreach (Component other in cam.gameObject.components.ToArray())
					{
						if (other is MonoBehaviour mb && mb.isActiveAndEnabled)
						{
							Engine.Call(mb, method);
						}
					}
				}
			}
		}

		// Destroys every scene object and clears scenes, resources, time, input and selection.
		public static void Reset()
		{
			Engine.Clear();
			Coroutines.Clear();
			Physics2D.Clear();
			scenes.Clear();
			Resources.assets.Clear();
			SceneManagement.SceneManager.Clear();
			Time.Clear();
			Input.Clear();
			Camera.Clear();
			PlayerPrefs.Forget();
			PickedFile = null;
			Resetting?.Invoke();
		}
	}
}
