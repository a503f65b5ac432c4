// Stand-in for the NativeToolkit plug-in (the phone's gallery and dialogs; no device here): saves into a gallery folder under persistentDataPath, picks what the host names, prints its alerts.
using System;
using System.IO;
using UnityEngine;

public static class NativeToolkit
{
	public static event Action<string> OnImageSaved;
	public static event Action<Texture2D, string> OnImagePicked;

	public static string GalleryPath => Path.Combine(Application.persistentDataPath, "Gallery");

	/// <summary>Writes texture to Gallery/fileName.fileType ("png", or "jpg"/"jpeg"), making the folders in fileName, then raises OnImageSaved with the full path.</summary>
	public static void SaveImage(Texture2D texture, string fileName, string fileType = "jpg")
	{
		string ext = fileType.ToLowerInvariant().TrimStart('.');
		string path = Path.Combine(GalleryPath, fileName + "." + ext);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		byte[] bytes = ext == "png" ? texture.EncodeToPNG() : EncodeJpg(texture);
		File.WriteAllBytes(path, bytes);
		EngineHost.Log("NativeToolkit saved " + path);
		OnImageSaved?.Invoke(path);
	}

	static byte[] EncodeJpg(Texture2D texture)
	{
		int w = texture.width, h = texture.height;
		Color32[] px = texture.GetPixels32();
		byte[] rgba = new byte[w * h * 4];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
			{
				Color32 p = px[(h - 1 - y) * w + x];
				int i = (y * w + x) * 4;
				rgba[i] = p.r; rgba[i + 1] = p.g; rgba[i + 2] = p.b; rgba[i + 3] = p.a;
			}
		using (MemoryStream ms = new MemoryStream())
		{
			new StbImageWriteSharp.ImageWriter().WriteJpg(rgba, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, 90);
			return ms.ToArray();
		}
	}

	/// <summary>Opens the gallery: raises OnImagePicked with the picture at EngineHost.PickedFile (consumed), or (null, "Cancelled") when none is set or it cannot be read.</summary>
	public static void PickImage()
	{
		string path = EngineHost.PickedFile;
		EngineHost.PickedFile = null;
		Texture2D tex = null;
		if (!string.IsNullOrEmpty(path) && File.Exists(path))
		{
			tex = new Texture2D(2, 2);
			if (!tex.LoadImage(File.ReadAllBytes(path)))
				tex = null;
		}
		EngineHost.Log("NativeToolkit picked " + (tex != null ? path : "nothing"));
		OnImagePicked?.Invoke(tex, tex != null ? path : "Cancelled");
	}

	/// <summary>Shows a one-button alert: printed, then answered at once as if its button were pressed.</summary>
	public static void ShowAlert(string title, string message, Action<bool> callback = null, string btnText = "OK")
	{
		EngineHost.Log("Alert [" + title + "] " + message + " (" + btnText + ")");
		callback?.Invoke(true);
	}
}
