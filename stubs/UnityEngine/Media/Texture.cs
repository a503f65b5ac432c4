// Stand-in for Unity's Texture, Texture2D (real RGBA pixels, PNG/JPG via StbImageSharp/StbImageWriteSharp), Sprite and their enums (engine not available here). Nothing is drawn.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	public class Texture : Object
	{
		protected Texture() { }

		public virtual int width { get { return 0; } set { throw new NotSupportedException(); } }
		public virtual int height { get { return 0; } set { throw new NotSupportedException(); } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		// The stand-in screen (Screen.width x Screen.height) that ReadPixels copies from: plain grey, as nothing is drawn.
		static readonly Color32 ScreenColor = new Color32(128, 128, 128, 255);

		int w, h;
		TextureFormat fmt;
		bool mipChain;
		// RGBA, 4 bytes a pixel, rows from the bottom up as Unity orders them.
		byte[] px;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("Texture2D: width and height must be greater than 0, got " + width + "x" + height);
			Init(width, height, textureFormat, mipChain);
		}

		void Init(int width, int height, TextureFormat textureFormat, bool mips)
		{
			w = width;
			h = height;
			fmt = textureFormat;
			mipChain = mips;
			px = new byte[checked(width * height * 4)];
			if (!HasAlpha)
				for (int i = 3; i < px.Length; i += 4) px[i] = 255;
		}

		bool HasAlpha => fmt != TextureFormat.RGB24 && fmt != TextureFormat.RGB565 && fmt != TextureFormat.DXT1;

		public override int width { get { return w; } }
		public override int height { get { return h; } }
		public TextureFormat format => fmt;
		public int mipmapCount => mipChain ? (int)Math.Floor(Math.Log(Math.Max(w, h), 2)) + 1 : 1;
		public bool isReadable => true;

		internal override Object InstantiateCopy()
		{
			Texture2D copy = (Texture2D)base.InstantiateCopy();
			copy.px = (byte[])px.Clone();
			return copy;
		}

		// ---- pixel access ----

		Color32 Read(int i) => new Color32(px[i], px[i + 1], px[i + 2], px[i + 3]);

		void Write(int i, Color32 c)
		{
			px[i] = c.r;
			px[i + 1] = c.g;
			px[i + 2] = c.b;
			px[i + 3] = HasAlpha ? c.a : (byte)255;
		}

		int Wrap(int v, int size)
		{
			switch (wrapMode)
			{
				case TextureWrapMode.Clamp: return Math.Clamp(v, 0, size - 1);
				case TextureWrapMode.Mirror:
				{
					int p = ((v % (2 * size)) + 2 * size) % (2 * size);
					return p < size ? p : 2 * size - 1 - p;
				}
				case TextureWrapMode.MirrorOnce: v = Math.Abs(v < 0 ? v + 1 : v); return Math.Min(v, size - 1);
				default: return ((v % size) + size) % size;
			}
		}

		void CheckBlock(int x, int y, int bw, int bh)
		{
			if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + "+" + bw + " > " + w + " or " + y + "+" + bh + " > " + h + ")");
		}

		public Color GetPixel(int x, int y) => Read((Wrap(y, h) * w + Wrap(x, w)) * 4);

		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * w - 0.5f, fy = v * h - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(a, b, ty);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			Write((y * w + x) * 4, color);
		}

		public Color[] GetPixels() => GetPixels(0, 0, w, h);
		public Color[] GetPixels(int miplevel) => GetPixels();

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = Read(((y + j) * w + x + i) * 4);
			return result;
		}

		public Color32[] GetPixels32() => GetPixels32(0);

		public Color32[] GetPixels32(int miplevel)
		{
			Color32[] result = new Color32[w * h];
			for (int i = 0; i < result.Length; i++) result[i] = Read(i * 4);
			return result;
		}

		public void SetPixels(Color[] colors) => SetPixels(0, 0, w, h, colors);
		public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("SetPixels called with invalid number of pixels in the array (" + (colors == null ? 0 : colors.Length) + " < " + blockWidth * blockHeight + ")");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					Write(((y + j) * w + x + i) * 4, colors[j * blockWidth + i]);
		}

		public void SetPixels32(Color32[] colors) => SetPixels32(0, 0, w, h, colors);
		public void SetPixels32(Color32[] colors, int miplevel) => SetPixels32(colors);

		public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array (" + (colors == null ? 0 : colors.Length) + " < " + blockWidth * blockHeight + ")");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					Write(((y + j) * w + x + i) * 4, colors[j * blockWidth + i]);
		}

		// Uploads to the GPU in Unity; nothing is drawn here, so the pixels are already final.
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		// As Unity's: the texture is reinitialised at the new size; its pixels are undefined (here blank).
		public bool Resize(int width, int height) => Resize(width, height, fmt, mipChain);

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			if (width <= 0 || height <= 0) return false;
			Init(width, height, format, hasMipMap);
			return true;
		}

		// Copies the rectangle of the (grey) stand-in screen into this texture at destX, destY; both
		// measured from the bottom left. The part outside the screen or the texture is skipped.
		public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, false);

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			int sx = (int)source.x, sy = (int)source.y, sw = (int)source.width, sh = (int)source.height;
			for (int j = 0; j < sh; j++)
			{
				int ty = destY + j, scrY = sy + j;
				if (ty < 0 || ty >= h || scrY < 0 || scrY >= Screen.height) continue;
				for (int i = 0; i < sw; i++)
				{
					int tx = destX + i, scrX = sx + i;
					if (tx < 0 || tx >= w || scrX < 0 || scrX >= Screen.width) continue;
					Write((ty * w + tx) * 4, ScreenColor);
				}
			}
		}

		// The bytes in the texture's own format (RGB24: RGB, ARGB32: ARGB, BGRA32: BGRA, else RGBA).
		public byte[] GetRawTextureData()
		{
			int n = w * h;
			switch (fmt)
			{
				case TextureFormat.RGB24:
				{
					byte[] rgb = new byte[n * 3];
					for (int i = 0; i < n; i++)
					{
						rgb[i * 3] = px[i * 4];
						rgb[i * 3 + 1] = px[i * 4 + 1];
						rgb[i * 3 + 2] = px[i * 4 + 2];
					}
					return rgb;
				}
				case TextureFormat.ARGB32:
				case TextureFormat.BGRA32:
				{
					bool argb = fmt == TextureFormat.ARGB32;
					byte[] raw = new byte[n * 4];
					for (int i = 0; i < n; i++)
					{
						int o = i * 4;
						raw[o] = argb ? px[o + 3] : px[o + 2];
						raw[o + 1] = argb ? px[o] : px[o + 1];
						raw[o + 2] = argb ? px[o + 1] : px[o];
						raw[o + 3] = argb ? px[o + 2] : px[o + 3];
					}
					return raw;
				}
				default:
					return (byte[])px.Clone();
			}
		}

		// ---- PNG / JPG ----

		// Replaces size and pixels with the decoded PNG or JPG (PNG becomes ARGB32, JPG RGB24, as
		// Unity loads them). Returns false, leaving the texture as it was, for data that is no image.
		public bool LoadImage(byte[] data) => LoadImage(data, false);

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			ImageResult img = Decode(data);
			if (img == null) return false;
			bool jpg = data[0] == 0xFF && data[1] == 0xD8;
			Init(img.Width, img.Height, jpg ? TextureFormat.RGB24 : TextureFormat.ARGB32, mipChain);
			CopyFlipped(img.Data, px, w, h);
			return true;
		}

		internal static ImageResult Decode(byte[] data)
		{
			if (data == null || data.Length < 8) return null;
			try
			{
				ImageResult img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				return img != null && img.Width > 0 && img.Height > 0 ? img : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		// Image files go from the top row down; Unity's textures from the bottom row up.
		static void CopyFlipped(byte[] src, byte[] dst, int width, int height)
		{
			int row = width * 4;
			for (int y = 0; y < height; y++)
				Buffer.BlockCopy(src, y * row, dst, (height - 1 - y) * row, row);
		}

		byte[] TopDown(out StbImageWriteSharp.ColorComponents comps)
		{
			byte[] flipped = new byte[px.Length];
			CopyFlipped(px, flipped, w, h);
			if (HasAlpha)
			{
				comps = StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha;
				return flipped;
			}
			comps = StbImageWriteSharp.ColorComponents.RedGreenBlue;
			byte[] rgb = new byte[w * h * 3];
			for (int i = 0, n = w * h; i < n; i++)
			{
				rgb[i * 3] = flipped[i * 4];
				rgb[i * 3 + 1] = flipped[i * 4 + 1];
				rgb[i * 3 + 2] = flipped[i * 4 + 2];
			}
			return rgb;
		}

		public byte[] EncodeToPNG()
		{
			byte[] data = TopDown(out StbImageWriteSharp.ColorComponents comps);
			using (MemoryStream ms = new MemoryStream())
			{
				new ImageWriter().WritePng(data, w, h, comps, ms);
				return ms.ToArray();
			}
		}

		public byte[] EncodeToJPG() => EncodeToJPG(75);

		public byte[] EncodeToJPG(int quality)
		{
			byte[] data = TopDown(out StbImageWriteSharp.ColorComponents comps);
			using (MemoryStream ms = new MemoryStream())
			{
				new ImageWriter().WriteJpg(data, w, h, comps, ms, Math.Clamp(quality, 1, 100));
				return ms.ToArray();
			}
		}
	}

	public sealed class Sprite : Object
	{
		Texture2D tex;
		Rect m_rect;
		Vector2 m_pivot;
		float ppu;

		Sprite() { }

		// pivot is given normalized (0..1 of the rect), as in Unity.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0);

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
		{
			if (texture == null)
				throw new ArgumentNullException(nameof(texture), "Sprite.Create: texture is null");
			if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
				throw new ArgumentException("Could not create sprite (" + rect + ") outside the texture (" + texture.width + "x" + texture.height + ")");
			return new Sprite { tex = texture, m_rect = rect, m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), ppu = pixelsPerUnit };
		}

		public Texture2D texture => tex;
		public Rect rect => m_rect;
		public Rect textureRect => m_rect;
		public Vector2 pivot => m_pivot;
		public float pixelsPerUnit => ppu;

		public Bounds bounds
		{
			get
			{
				Vector2 size = m_rect.size / ppu;
				return new Bounds((Vector3)(size / 2f - m_pivot / ppu), new Vector3(size.x, size.y, 0f));
			}
		}
	}
}
