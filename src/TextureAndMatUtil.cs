using UnityEngine;

/// <summary>
/// Resized copies of textures for upload, warping and display.
/// </summary>
public class TextureAndMatUtil
{
	// Longest side of a fabric picture sent to the server.
	const int UploadMaxSize = 1024;

	/// <summary>
	/// A copy of tex fit for upload: each side capped at 1024, aspect kept. The copy is always new,
	/// since the uploader destroys tex afterwards.
	/// </summary>
	public static Texture2D ResizeTexture(Texture2D tex)
	{
		float scale = Mathf.Min(1f, Mathf.Min((float)UploadMaxSize / tex.width, (float)UploadMaxSize / tex.height));
		return ResizeTextureByPixel(tex, Mathf.RoundToInt(tex.width * scale), Mathf.RoundToInt(tex.height * scale));
	}

	/// <summary>
	/// A new width x height copy of tex, bilinear sampled; tex is left as it is.
	/// </summary>
	public static Texture2D ResizeTextureByPixel(Texture2D tex, int width, int height)
	{
		width = Mathf.Max(1, width);
		height = Mathf.Max(1, height);
		Color32[] pixels = tex.GetPixels32();

		if (width != tex.width || height != tex.height)
		{
			pixels = TextureScale.BilinearPixels(pixels, tex.width, tex.height, width, height);
		}

		Texture2D result = new Texture2D(width, height);
		result.SetPixels32(pixels);
		result.Apply();
		return result;
	}

	/// <summary>
	/// Caps each side at maxWidth and maxHeight keeping the aspect, e.g. 4000x3000 under 2048x2048
	/// gives 2048x1536. A texture already within the caps (or null) is returned as it is.
	/// </summary>
	public static Texture2D ResizeTextureByMaximum(Texture2D tex, int maxWidth, int maxHeight)
	{
		if (tex == null || (tex.width <= maxWidth && tex.height <= maxHeight))
		{
			return tex;
		}

		float scale = Mathf.Min((float)maxWidth / tex.width, (float)maxHeight / tex.height);
		return ResizeTextureByPixel(tex, Mathf.RoundToInt(tex.width * scale), Mathf.RoundToInt(tex.height * scale));
	}
}
