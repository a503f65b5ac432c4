// Stand-in for Unity's Texture, Texture2D (real RGBA pixels, PNG/JPG read via StbImageSharp, PNG written via StbImageWriteSharp), Sprite and their enums (engine not available here). Nothing is drawn.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point = 0, Bilinear = 1 }

	public class Texture : Object
	{
		protected Texture() { }

		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture
	{
		// The stand-in screen (Screen.width x Screen.height) that ReadPixels copies from: plain grey, as nothing is drawn.
		static readonly Color32 ScreenColor = new Color32(128, 128, 128, 255);

		int w, h;
		TextureFormat fmt;
		// RGBA, 4 bytes a pixel, rows from the bottom up as Unity orders them.
		byte[] px;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("Texture2D: width and height must be greater than 0, got " + width + "x" + height);
			Init(width, height, textureFormat);
		}

		void Init(int width, int height, TextureFormat textureFormat)
		{
			w = width;
			h = height;
			fmt = textureFormat;
			px = new byte[checked(width * height * 4)];
			if (!HasAlpha)
				for (int i = 3; i < px.Length; i += 4) px[i] = 255;
		}

		bool HasAlpha => fmt != TextureFormat.RGB24;

		public override int width { get { return w; } }
		public override int height { get { return h; } }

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

		// Unity's default wrap mode: repeat.
		static int Wrap(int v, int size) => ((v % size) + size) % size;

		void CheckBlock(int x, int y, int bw, int bh)
		{
			if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + "+" + bw + " > " + w + " or " + y + "+" + bh + " > " + h + ")");
		}

		public Color GetPixel(int x, int y) => Read((Wrap(y, h) * w + Wrap(x, w)) * 4);

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			Write((y * w + x) * 4, color);
		}

		public Color[] GetPixels() => GetPixels(0, 0, w, h);

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = Read(((y + j) * w + x + i) * 4);
			return result;
		}

		public Color32[] GetPixels32()
		{
			Color32[] result = new Color32[w * h];
			for (int i = 0; i < result.Length; i++) result[i] = Read(i * 4);
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length < w * h)
				throw new ArgumentException("SetPixels called with invalid number of pixels in the array (" + (colors == null ? 0 : colors.Length) + " < " + w * h + ")");
			for (int i = 0; i < w * h; i++)
				Write(i * 4, colors[i]);
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length < w * h)
				throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array (" + (colors == null ? 0 : colors.Length) + " < " + w * h + ")");
			for (int i = 0; i < w * h; i++)
				Write(i * 4, colors[i]);
		}

		// Uploads to the GPU in Unity; nothing is drawn here, so the pixels are already final.
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		// As Unity's: the texture is reinitialised at the new size; its pixels are undefined (here blank).
		public bool Resize(int width, int height)
		{
			if (width <= 0 || height <= 0) return false;
			Init(width, height, fmt);
			return true;
		}

		// Copies the rectangle of the (grey) stand-in screen into this texture at destX, destY; both
		// measured from the bottom left. The part outside the screen or the texture is skipped.
		public void ReadPixels(Rect source, int destX, int destY)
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

		// The bytes in the texture's own format (RGB24: RGB, ARGB32: ARGB, RGBA32: RGBA).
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
				{
					byte[] raw = new byte[n * 4];
					for (int i = 0; i < n; i++)
					{
						int o = i * 4;
						raw[o] = px[o + 3];
						raw[o + 1] = px[o];
						raw[o + 2] = px[o + 1];
						raw[o + 3] = px[o + 2];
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
		public bool LoadImage(byte[] data)
		{
			ImageResult img = Decode(data);
			if (img == null) return false;
			bool jpg = data[0] == 0xFF && data[1] == 0xD8;
			Init(img.Width, img.Height, jpg ? TextureFormat.RGB24 : TextureFormat.ARGB32);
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
	}

	public sealed class Sprite : Object
	{
		Texture2D tex;
		Rect m_rect;

		Sprite() { }

		// The pivot only places the sprite when drawn; nothing is drawn here.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			if (texture == null)
				throw new ArgumentNullException(nameof(texture), "Sprite.Create: texture is null");
			if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
				throw new ArgumentException("Could not create sprite (" + rect + ") outside the texture (" + texture.width + "x" + texture.height + ")");
			return new Sprite { tex = texture, m_rect = rect };
		}

		public Texture2D texture => tex;
		public Rect rect => m_rect;
		public Rect textureRect => m_rect;
	}
}
