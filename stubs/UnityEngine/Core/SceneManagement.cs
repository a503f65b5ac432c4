// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): scenes come from EngineHost's table and load at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal int index;

		public string name { get { return index >= 0 && index < EngineHost.scenes.Count ? EngineHost.scenes[index].Key : ""; } }
		public int buildIndex { get { return index; } }
	}

	public static class SceneManager
	{
		internal static Scene active = new Scene { index = -1 };
		static int pending = -1;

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

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadScene(sceneBuildIndex, "#" + sceneBuildIndex);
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
			active = new Scene { index = index };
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
		}

		internal static void Clear()
		{
			active = new Scene { index = -1 };
			pending = -1;
		}
	}
}
