// Stand-in for Unity's UnityEditor.EditorUtility: the file dialog answers with what the host picked (EngineHost.PickedFile).
using UnityEngine;

namespace UnityEditor
{
	public static class EditorUtility
	{
		/// <summary>The host's picked file (consumed), or "" as when the dialog is cancelled.</summary>
		public static string OpenFilePanel(string title, string directory, string extension)
		{
			string picked = EngineHost.PickedFile;
			EngineHost.PickedFile = null;
			return picked ?? "";
		}
	}
}
