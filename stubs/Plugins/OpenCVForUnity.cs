// Stand-in for the OpenCVForUnity plug-in (native OpenCV not available here): Mat with real pixel data and the Core/Imgproc/Utils operations src calls, in plain C#.
using System;
using UnityEngine;

namespace OpenCVForUnity
{
	public class Point
	{
		public double x, y;

		public Point(double x, double y) { this.x = x; this.y = y; }

		public override string ToString() => "{" + x + ", " + y + "}";
	}

	public class Size
	{
		public double width, height;

		public Size(double width, double height) { this.width = width; this.height = height; }
	}

	public class Scalar
	{
		public double[] val = new double[4];

		public Scalar(double v0, double v1, double v2, double v3)
		{
			val[0] = v0; val[1] = v1; val[2] = v2; val[3] = v3;
		}
	}

	public static class CvType
	{
		public const int CV_8U = 0, CV_32F = 5;
		public const int CV_8UC3 = 16, CV_8UC4 = 24;
		public const int CV_32FC2 = 13, CV_64FC1 = 6;

		public static int channels(int type) => (type >> 3) + 1;
		public static int depth(int type) => type & 7;
	}

	/// <summary>A dense matrix: rows x cols elements of channels() values, row 0 at the top. 8-bit data is kept in bytes, float and double data in doubles.</summary>
	public class Mat
	{
		int _rows, _cols, _type;
		internal byte[] bytes;
		internal double[] doubles;

		public Mat() { }
		public Mat(int rows, int cols, int type) { create(rows, cols, type); }

		public void create(int rows, int cols, int type)
		{
			if (rows < 0 || cols < 0)
				throw new ArgumentException("Mat size must not be negative");
			_rows = rows; _cols = cols; _type = type;
			int n = rows * cols * CvType.channels(type);
			if (CvType.depth(type) == CvType.CV_8U)
				bytes = new byte[n];
			else
				doubles = new double[n];
		}

		public int rows() => _rows;
		public int cols() => _cols;
		public int type() => _type;
		public int channels() => CvType.channels(_type);
		public int depth() => CvType.depth(_type);
		public long total() => (long)_rows * _cols;
		public bool empty() => total() == 0;
		internal int Length => bytes != null ? bytes.Length : doubles != null ? doubles.Length : 0;

		internal double At(int i) => bytes != null ? bytes[i] : doubles[i];

		internal void Set(int i, double v)
		{
			if (bytes != null)
			{
				bytes[i] = (byte)Math.Clamp(Math.Round(v, MidpointRounding.ToEven), 0, 255);
				return;
			}
			doubles[i] = depth() == CvType.CV_32F ? (float)v : v;
		}

		int Index(int row, int col)
		{
			if (row < 0 || row >= _rows || col < 0 || col >= _cols)
				throw new ArgumentOutOfRangeException("(" + row + ", " + col + ") is outside the " + _rows + "x" + _cols + " Mat");
			return (row * _cols + col) * channels();
		}

		/// <summary>Writes values from element (row, col) on, row by row; returns how many were written.</summary>
		public int put(int row, int col, params double[] data)
		{
			// Unlike OpenCV's Java Mat.put, which throws when the data length is not a multiple of
			// the channel count, any length is accepted here, and writing stops early at the end
			// of the Mat's storage.
			int i = Index(row, col);
			int n = Math.Min(data.Length, Length - i);
			for (int k = 0; k < n; k++)
				Set(i + k, data[k]);
			return n;
		}

		/// <summary>Makes this Mat hold m's data (m is a fresh result not used afterwards); lets operations write in place.</summary>
		internal void Take(Mat m)
		{
			_rows = m._rows; _cols = m._cols; _type = m._type;
			bytes = m.bytes; doubles = m.doubles;
		}
	}

	/// <summary>A column of 2D float points (CV_32FC2, one point per row).</summary>
	public class MatOfPoint2f : Mat
	{
		public MatOfPoint2f(params Point[] points)
		{
			create(points.Length, 1, CvType.CV_32FC2);
			for (int i = 0; i < points.Length; i++)
				put(i, 0, points[i].x, points[i].y);
		}
	}

	public static class Core
	{
		public static void transpose(Mat src, Mat dst)
		{
			Mat r = new Mat(src.cols(), src.rows(), src.type());
			int cn = src.channels();
			for (int y = 0; y < src.rows(); y++)
				for (int x = 0; x < src.cols(); x++)
					for (int c = 0; c < cn; c++)
						r.Set((x * src.rows() + y) * cn + c, src.At((y * src.cols() + x) * cn + c));
			dst.Take(r);
		}

		/// <summary>flipCode 0 flips rows (vertical), a positive code columns (horizontal), a negative code both.</summary>
		public static void flip(Mat src, Mat dst, int flipCode)
		{
			int rows = src.rows(), cols = src.cols(), cn = src.channels();
			Mat r = new Mat(rows, cols, src.type());
			for (int y = 0; y < rows; y++)
			{
				int sy = flipCode <= 0 ? rows - 1 - y : y;
				for (int x = 0; x < cols; x++)
				{
					int sx = flipCode != 0 ? cols - 1 - x : x;
					for (int c = 0; c < cn; c++)
						r.Set((y * cols + x) * cn + c, src.At((sy * cols + sx) * cn + c));
				}
			}
			dst.Take(r);
		}
	}

	public static class Imgproc
	{
		public const int INTER_NEAREST = 0;

		/// <summary>Resizes to dsize; only nearest-neighbour interpolation (what src asks for) is supported.</summary>
		public static void resize(Mat src, Mat dst, Size dsize, double fx, double fy, int interpolation)
		{
			int dw = (int)dsize.width, dh = (int)dsize.height;
			// fx and fy are never read, so a zero dsize throws here, whereas OpenCV computes the
			// size from fx and fy in that case.
			if (dw <= 0 || dh <= 0 || src.empty())
				throw new ArgumentException("resize: empty source or destination size");
			if (interpolation != INTER_NEAREST)
				throw new NotSupportedException("resize: interpolation " + interpolation + " is not supported by this stand-in");

			int cn = src.channels(), sc = src.cols(), sr = src.rows();
			Mat r = new Mat(dh, dw, src.type());
			for (int y = 0; y < dh; y++)
			{
				int sy = Math.Min((int)Math.Floor(y * (double)sr / dh), sr - 1);
				for (int x = 0; x < dw; x++)
				{
					int sx = Math.Min((int)Math.Floor(x * (double)sc / dw), sc - 1);
					for (int c = 0; c < cn; c++)
						r.Set((y * dw + x) * cn + c, src.At((sy * sc + sx) * cn + c));
				}
			}
			dst.Take(r);
		}

		/// <summary>Draws a segment in color: every pixel within thickness/2 of the segment (round ends). Points are truncated to integers, then scaled down by shift bits.</summary>
		public static void line(Mat img, Point pt1, Point pt2, Scalar color, int thickness, int lineType, int shift)
		{
			// lineType is ignored, so LINE_AA gives the same hard-edged result as the other types,
			// and a thickness of zero or below is drawn here instead of being rejected as OpenCV's
			// line does.
			double k = 1 << shift;
			double x1 = (int)pt1.x / k, y1 = (int)pt1.y / k, x2 = (int)pt2.x / k, y2 = (int)pt2.y / k;
			double r = thickness / 2.0, dx = x2 - x1, dy = y2 - y1, len2 = dx * dx + dy * dy;
			int minX = (int)Math.Floor(Math.Min(x1, x2) - r), maxX = (int)Math.Ceiling(Math.Max(x1, x2) + r);
			int minY = (int)Math.Floor(Math.Min(y1, y2) - r), maxY = (int)Math.Ceiling(Math.Max(y1, y2) + r);
			for (int y = Math.Max(minY, 0); y <= Math.Min(maxY, img.rows() - 1); y++)
				for (int x = Math.Max(minX, 0); x <= Math.Min(maxX, img.cols() - 1); x++)
				{
					double t = len2 == 0 ? 0 : Math.Clamp(((x - x1) * dx + (y - y1) * dy) / len2, 0, 1);
					double ex = x1 + t * dx - x, ey = y1 + t * dy - y;
					if (ex * ex + ey * ey <= r * r)
						Plot(img, x, y, color);
				}
		}

		static void Plot(Mat img, int x, int y, Scalar color)
		{
			if (x < 0 || y < 0 || x >= img.cols() || y >= img.rows())
				return;
			int cn = img.channels(), i = (y * img.cols() + x) * cn;
			for (int c = 0; c < cn && c < 4; c++)
				img.Set(i + c, color.val[c]);
		}

		/// <summary>The 3x3 homography (CV_64FC1) that maps the four src points onto the four dst points.</summary>
		public static Mat getPerspectiveTransform(Mat src, Mat dst)
		{
			// Only the element counts are checked here, whereas OpenCV also requires four
			// 2-channel float points; the values are read in consecutive x, y pairs whatever the
			// Mat's type.
			if (src.total() != 4 || dst.total() != 4)
				throw new ArgumentException("getPerspectiveTransform needs four point pairs");
			double[,] a = new double[8, 9];
			for (int i = 0; i < 4; i++)
			{
				double x = src.At(i * 2), y = src.At(i * 2 + 1), u = dst.At(i * 2), v = dst.At(i * 2 + 1);
				double[] r1 = { x, y, 1, 0, 0, 0, -x * u, -y * u, u };
				double[] r2 = { 0, 0, 0, x, y, 1, -x * v, -y * v, v };
				for (int j = 0; j < 9; j++)
				{
					a[i, j] = r1[j];
					a[i + 4, j] = r2[j];
				}
			}
			double[] p = Solve(a, 8);
			Mat m = new Mat(3, 3, CvType.CV_64FC1);
			for (int i = 0; i < 8; i++)
				m.Set(i, p == null ? 0 : p[i]);
			m.Set(8, p == null ? 0 : 1);
			return m;
		}

		// Gaussian elimination with partial pivoting on an n x (n+1) augmented matrix; null when singular.
		static double[] Solve(double[,] a, int n)
		{
			for (int col = 0; col < n; col++)
			{
				int piv = col;
				for (int r = col + 1; r < n; r++)
					if (Math.Abs(a[r, col]) > Math.Abs(a[piv, col]))
						piv = r;
				if (Math.Abs(a[piv, col]) < 1e-12)
					return null;
				for (int j = 0; j <= n; j++)
					(a[col, j], a[piv, j]) = (a[piv, j], a[col, j]);
				for (int r = 0; r < n; r++)
				{
					if (r == col)
						continue;
					double f = a[r, col] / a[col, col];
					for (int j = col; j <= n; j++)
						a[r, j] -= f * a[col, j];
				}
			}
			double[] x = new double[n];
			for (int i = 0; i < n; i++)
				x[i] = a[i, n] / a[i, i];
			return x;
		}

		/// <summary>dst(x, y) = src(M^-1 (x, y)), sampled bilinearly; outside the source is 0.</summary>
		public static void warpPerspective(Mat src, Mat dst, Mat M, Size dsize)
		{
			double[] m = new double[9];
			for (int i = 0; i < 9; i++)
				m[i] = M.At(i);
			m = Invert3x3(m);
			int dw = (int)dsize.width, dh = (int)dsize.height, sw = src.cols(), sh = src.rows(), cn = src.channels();
			Mat r = new Mat(dh, dw, src.type());
			for (int y = 0; y < dh; y++)
				for (int x = 0; x < dw; x++)
				{
					double w = m[6] * x + m[7] * y + m[8];
					if (w == 0)
						continue;
					double sx = (m[0] * x + m[1] * y + m[2]) / w, sy = (m[3] * x + m[4] * y + m[5]) / w;
					int o = (y * dw + x) * cn;
					if (sx <= -1 || sy <= -1 || sx >= sw || sy >= sh)
						continue;
					int x0 = (int)Math.Floor(sx), y0 = (int)Math.Floor(sy);
					double fx = sx - x0, fy = sy - y0;
					for (int c = 0; c < cn; c++)
					{
						double v = 0;
						for (int j = 0; j < 2; j++)
							for (int i = 0; i < 2; i++)
							{
								int px = x0 + i, py = y0 + j;
								if (px >= 0 && py >= 0 && px < sw && py < sh)
									v += (i == 0 ? 1 - fx : fx) * (j == 0 ? 1 - fy : fy) * src.At((py * sw + px) * cn + c);
							}
						r.Set(o + c, v);
					}
				}
			dst.Take(r);
		}

		static double[] Invert3x3(double[] m)
		{
			double a = m[4] * m[8] - m[5] * m[7], b = m[5] * m[6] - m[3] * m[8], c = m[3] * m[7] - m[4] * m[6];
			double det = m[0] * a + m[1] * b + m[2] * c;
			if (det == 0)
				return new double[9];
			double k = 1 / det;
			return new[]
			{
				a * k, (m[2] * m[7] - m[1] * m[8]) * k, (m[1] * m[5] - m[2] * m[4]) * k,
				b * k, (m[0] * m[8] - m[2] * m[6]) * k, (m[2] * m[3] - m[0] * m[5]) * k,
				c * k, (m[1] * m[6] - m[0] * m[7]) * k, (m[0] * m[4] - m[1] * m[3]) * k,
			};
		}
	}

	/// <summary>Copies between Texture2D (rows bottom-up, RGBA) and 8-bit Mats of 3 or 4 channels (rows top-down: flipped as the plug-in does by default).</summary>
	public static class Utils
	{
		public static void texture2DToMat(Texture2D texture2D, Mat mat)
		{
			CheckSizes(texture2D, mat);
			Color32[] px = texture2D.GetPixels32();
			int w = texture2D.width, h = texture2D.height, cn = mat.channels();
			for (int y = 0; y < h; y++)
			{
				int row = h - 1 - y;
				for (int x = 0; x < w; x++)
				{
					Color32 p = px[y * w + x];
					int i = (row * w + x) * cn;
					mat.bytes[i] = p.r; mat.bytes[i + 1] = p.g; mat.bytes[i + 2] = p.b;
					if (cn == 4)
						mat.bytes[i + 3] = p.a;
				}
			}
		}

		public static void matToTexture2D(Mat mat, Texture2D texture2D)
		{
			CheckSizes(texture2D, mat);
			int w = texture2D.width, h = texture2D.height, cn = mat.channels();
			Color32[] px = new Color32[w * h];
			for (int y = 0; y < h; y++)
			{
				int row = h - 1 - y;
				for (int x = 0; x < w; x++)
				{
					int i = (row * w + x) * cn;
					byte[] b = mat.bytes;
					px[y * w + x] = new Color32(b[i], b[i + 1], b[i + 2], cn == 4 ? b[i + 3] : (byte)255);
				}
			}
			texture2D.SetPixels32(px);
			texture2D.Apply();
		}

		static void CheckSizes(Texture2D texture2D, Mat mat)
		{
			if (texture2D == null || mat == null)
				throw new ArgumentNullException(texture2D == null ? "texture2D" : "mat");
			if (mat.cols() != texture2D.width || mat.rows() != texture2D.height)
				throw new ArgumentException("The Mat object has to be of the same size as the Texture2D (" + mat.cols() + "x" + mat.rows() + " vs " + texture2D.width + "x" + texture2D.height + ")");
			int t = mat.type();
			if (t != CvType.CV_8UC3 && t != CvType.CV_8UC4)
				throw new ArgumentException("The Mat object has to be of the types 'CV_8UC4' (RGBA) or 'CV_8UC3' (RGB)");
		}
	}
}
