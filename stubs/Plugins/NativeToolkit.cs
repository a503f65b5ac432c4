// Stand-in for the NativeToolkit plug-in (the phone's gallery and dialogs; no device here): saves into a gallery folder under persistentDataPath, prints its alerts; src only subscribes to the pick event.
using System;
using System.IO;
using UnityEngine;

public static class NativeToolkit
{
	public static event Action<string> OnImageSaved;
	public static event Action<Texture2D, string> OnImagePicked;

	public static string GalleryPath => Path.Combine(Application.persistentDataPath, "Gallery");

	/// <summary>Writes texture as a PNG (the only fileType src asks for) to Gallery/fileName.png, making the folders in fileName, then raises OnImageSaved with the full path.</summary>
	public static void SaveImage(Texture2D texture, string fileName, string fileType)
	{
		string path = Path.Combine(GalleryPath, fileName + "." + fileType);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, texture.EncodeToPNG());
		EngineHost.Log("NativeToolkit saved " + path);
		OnImageSaved?.Invoke(path);
	}

	/// <summary>Shows a one-button alert: printed, then answered at once as if its button were pressed.</summary>
	public static void ShowAlert(string title, string message, Action<bool> callback, string btnText)
	{
		EngineHost.Log("Alert [" + title + "] " + message + " (" + btnText + ")");
		callback?.Invoke(true);
	}
}
