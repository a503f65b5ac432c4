using UnityEngine;

/// <summary>
/// Resizes textures in place.
/// </summary>
public class TextureScale
{
	/// <summary>
	/// Resizes tex to newWidth x newHeight with bilinear sampling and applies it; the texture
	/// object stays the same, so every holder of it sees the new size.
	/// </summary>
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		newWidth = Mathf.Max(1, newWidth);
		newHeight = Mathf.Max(1, newHeight);
		Color32[] pixels = BilinearPixels(tex.GetPixels32(), tex.width, tex.height, newWidth, newHeight);

		tex.Resize(newWidth, newHeight);
		tex.SetPixels32(pixels);
		tex.Apply();
	}

	/// <summary>
	/// Samples src (srcWidth x srcHeight) at the centres of the new pixels, blending the four
	/// nearest source pixels; edges are clamped.
	/// </summary>
	internal static Color32[] BilinearPixels(Color32[] src, int srcWidth, int srcHeight, int newWidth, int newHeight)
	{
		Color32[] dst = new Color32[newWidth * newHeight];
		float ratioX = (float)srcWidth / newWidth;
		float ratioY = (float)srcHeight / newHeight;

		for (int y = 0; y < newHeight; y++)
		{
			float sy = Mathf.Clamp((y + 0.5f) * ratioY - 0.5f, 0, srcHeight - 1);
			int y0 = (int)sy;
			int y1 = Mathf.Min(y0 + 1, srcHeight - 1);
			float fy = sy - y0;

			for (int x = 0; x < newWidth; x++)
			{
				float sx = Mathf.Clamp((x + 0.5f) * ratioX - 0.5f, 0, srcWidth - 1);
				int x0 = (int)sx;
				int x1 = Mathf.Min(x0 + 1, srcWidth - 1);
				float fx = sx - x0;

				Color32 a = src[y0 * srcWidth + x0];
				Color32 b = src[y0 * srcWidth + x1];
				Color32 c = src[y1 * srcWidth + x0];
				Color32 d = src[y1 * srcWidth + x1];

				dst[y * newWidth + x] = new Color32(
					Blend(a.r, b.r, c.r, d.r, fx, fy),
					Blend(a.g, b.g, c.g, d.g, fx, fy),
					Blend(a.b, b.b, c.b, d.b, fx, fy),
					Blend(a.a, b.a, c.a, d.a, fx, fy));
			}
		}

		return dst;
	}

	static byte Blend(byte a, byte b, byte c, byte d, float fx, float fy)
	{
		float top = a + (b - a) * fx;
		float bottom = c + (d - c) * fx;
		return (byte)(top + (bottom - top) * fy + 0.5f);
	}
}
