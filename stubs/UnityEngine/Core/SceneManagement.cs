// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): scenes come from EngineHost's table and load at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal int index;
		internal int handle;

		public string name { get { return index >= 0 && index < EngineHost.scenes.Count ? EngineHost.scenes[index].Key : ""; } }
		public int buildIndex { get { return index; } }
		public bool isLoaded { get { return index >= 0 && SceneManager.active.handle == handle; } }
		public bool IsValid() { return index >= 0; }

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.transform.parent == null)
				{
					roots.Add(go);
				}
			}
			return roots.ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
		public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		internal static Scene active = new Scene { index = -1 };
		static int loads;
		static int pending = -1;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static int sceneCount { get { return active.index >= 0 ? 1 : 0; } }
		public static int sceneCountInBuildSettings { get { return EngineHost.scenes.Count; } }

		public static Scene GetActiveScene()
		{
			return active;
		}

		static int IndexOf(string name)
		{
			for (int i = 0; i < EngineHost.scenes.Count; i++)
			{
				if (EngineHost.scenes[i].Key == name)
				{
					return i;
				}
			}
			return -1;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(IndexOf(sceneName), sceneName);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadScene(sceneBuildIndex, "#" + sceneBuildIndex);
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			LoadScene(sceneBuildIndex);
		}

		static void LoadScene(int index, string asked)
		{
			if (index < 0 || index >= EngineHost.scenes.Count)
			{
				Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			pending = index;
		}

		// Performs a requested load: called at the end of each frame, and at the start of the next one
		// for a request made outside a frame.
		internal static void ProcessPending()
		{
			if (pending < 0 || Engine.buildDepth > 0)
			{
				return;
			}
			int index = pending;
			pending = -1;
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
				{
					Engine.DestroyObject(go);
				}
			}
			active = new Scene { index = index, handle = ++loads };
			Engine.buildDepth++;
			try
			{
				EngineHost.scenes[index].Value?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				Engine.buildDepth--;
			}
			Engine.needsCommit = true;
			Engine.Commit();
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}

		internal static void Clear()
		{
			active = new Scene { index = -1 };
			pending = -1;
			sceneLoaded = null;
		}
	}
}
