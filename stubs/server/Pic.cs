// Stand-in for the web server's picture work (the real server and its renderer can't be had): RGBA pictures, PNG via StbImageSharp/StbImageWriteSharp, plain placeholder art and the plain simulation composite.
using System;
using System.IO;

/// <summary>
/// An RGBA picture, rows from the top.
/// </summary>
sealed class Pic
{
	public int W, H;
	public byte[] Px;

	public Pic(int w, int h)
	{
		W = w;
		H = h;
		Px = new byte[w * h * 4];
	}

	/// <summary>
	/// The placeholder colour of an item: the hue comes from the id, so items differ.
	/// </summary>
	public static byte[] Colour(int id, double s, double v)
	{
		double h = (uint)id * 2654435761u % 360 / 60.0;
		double c = v * s, x = c * (1 - Math.Abs(h % 2 - 1)), m = v - c;
		double r = 0, g = 0, b = 0;
		switch ((int)h)
		{
			case 0: r = c; g = x; break;
			case 1: r = x; g = c; break;
			case 2: g = c; b = x; break;
			case 3: g = x; b = c; break;
			case 4: r = x; b = c; break;
			default: r = c; b = x; break;
		}
		return new byte[] { (byte)((r + m) * 255), (byte)((g + m) * 255), (byte)((b + m) * 255), 255 };
	}

	public static Pic Plain(int w, int h, byte[] rgba)
	{
		Pic p = new Pic(w, h);
		for (int i = 0; i < p.Px.Length; i += 4)
			Buffer.BlockCopy(rgba, 0, p.Px, i, 4);
		return p;
	}

	/// <summary>
	/// A fabric tile: plain colour with a darker frame, so tiling and tile size show in a result.
	/// </summary>
	public static Pic Tile(int size, byte[] rgba)
	{
		Pic p = Plain(size, size, rgba);
		byte[] dark = { (byte)(rgba[0] * 7 / 10), (byte)(rgba[1] * 7 / 10), (byte)(rgba[2] * 7 / 10), 255 };
		for (int y = 0; y < size; y++)
			for (int x = 0; x < size; x++)
				if (x < 2 || y < 2 || x >= size - 2 || y >= size - 2)
					Buffer.BlockCopy(dark, 0, p.Px, (y * size + x) * 4, 4);
		return p;
	}

	/// <summary>
	/// Fills a box [x, y, w, h] (a rectangle, or the ellipse inside it) with rgba.
	/// </summary>
	public void Fill(int[] box, bool ellipse, byte[] rgba)
	{
		double cx = box[0] + box[2] / 2.0, cy = box[1] + box[3] / 2.0;
		for (int y = Math.Max(0, box[1]); y < Math.Min(H, box[1] + box[3]); y++)
			for (int x = Math.Max(0, box[0]); x < Math.Min(W, box[0] + box[2]); x++)
			{
				double dx = (x + 0.5 - cx) / (box[2] / 2.0), dy = (y + 0.5 - cy) / (box[3] / 2.0);
				if (!ellipse || dx * dx + dy * dy <= 1)
					Buffer.BlockCopy(rgba, 0, Px, (y * W + x) * 4, 4);
			}
	}

	/// <summary>
	/// Nearest-neighbour scaling.
	/// </summary>
	public Pic Scale(int w, int h)
	{
		Pic p = new Pic(Math.Max(1, w), Math.Max(1, h));
		for (int y = 0; y < p.H; y++)
			for (int x = 0; x < p.W; x++)
				Buffer.BlockCopy(Px, ((y * H / p.H) * W + x * W / p.W) * 4, p.Px, (y * p.W + x) * 4, 4);
		return p;
	}

	/// <summary>
	/// This picture with rgb from tint wherever it is not transparent.
	/// </summary>
	public Pic Tint(byte[] tint)
	{
		Pic p = new Pic(W, H);
		for (int i = 0; i < Px.Length; i += 4)
		{
			Buffer.BlockCopy(tint, 0, p.Px, i, 3);
			p.Px[i + 3] = Px[i + 3];
		}
		return p;
	}

	/// <summary>
	/// Paints tile, repeated from the top-left corner, over this picture where mask (same size) is
	/// not transparent, weighted by the mask's alpha.
	/// </summary>
	public void PaintTiled(Pic mask, Pic tile)
	{
		for (int y = 0; y < H; y++)
			for (int x = 0; x < W; x++)
			{
				int i = (y * W + x) * 4;
				int a = mask.Px[i + 3];
				if (a == 0)
					continue;
				int t = ((y % tile.H) * tile.W + x % tile.W) * 4;
				a = a * tile.Px[t + 3] / 255;
				for (int c = 0; c < 3; c++)
					Px[i + c] = (byte)((tile.Px[t + c] * a + Px[i + c] * (255 - a)) / 255);
				Px[i + 3] = (byte)Math.Max(Px[i + 3], a);
			}
	}

	public byte[] Png()
	{
		using MemoryStream ms = new MemoryStream();
		new StbImageWriteSharp.ImageWriter().WritePng(Px, W, H, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
		return ms.ToArray();
	}

	/// <summary>
	/// Decodes PNG (or JPG) bytes; null when they are not a picture.
	/// </summary>
	public static Pic Decode(byte[] bytes)
	{
		try
		{
			StbImageSharp.ImageResult r = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			return new Pic(r.Width, r.Height) { Px = r.Data };
		}
		catch (Exception)
		{
			return null;
		}
	}
}
