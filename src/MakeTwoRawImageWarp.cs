using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garment on the smart-simulation screen: the simulated cloth cut to its bounds, shown as
/// two pictures split at ClothMiddle (a row of the cloth from its top). Six edge points, children
/// of this object (left and right at the top, the middle and the bottom), hold the corners of
/// the two parts; while IsImageWarpActive, dragging them (PointController) bends each part as a
/// perspective warp of its corners, the middle points being shared so the parts stay joined.
/// </summary>
public class MakeTwoRawImageWarp : MonoBehaviour
{
	public RawImage upperImage;
	public RawImage lowerImage;
	// 0 left top, 1 right top, 2 left middle, 3 right middle, 4 left bottom, 5 right bottom.
	public Transform[] edgePoints;

	// Longest side of a warped picture.
	const int MaxPictureSize = 2048;
	static readonly string[] PointNames = { "LeftTop", "RightTop", "LeftMiddle", "RightMiddle", "LeftBottom", "RightBottom" };

	Texture2D _cloth;
	Color32[] _clothPixels;
	int _clothMiddle;
	bool _isImageWarpActive = false;
	bool _interact = true;
	// Designed box the cloth is fitted into, and local units per cloth pixel.
	Vector2 _box = Vector2.zero;
	float _unit = 1f;
	Vector2[] _warped = new Vector2[6];
	Texture2D _upperTexture;
	Texture2D _lowerTexture;

	void Awake()
	{
		RectTransform rect = GetComponent<RectTransform>();
		if (rect != null)
		{
			_box = rect.sizeDelta;
		}
		MakeParts();
	}

	void Update()
	{
		if (_cloth == null || !_isImageWarpActive)
		{
			return;
		}
		for (int i = 0; i < 6; i++)
		{
			if (PointAt(i) != _warped[i])
			{
				Warp();
				return;
			}
		}
	}

	/// <summary>
	/// Shows texture (the cloth alone in the simulation's frame) cut to the columns left..right
	/// and rows top..bottom (from the top, both inclusive), split in the middle. The pixels are
	/// copied, so the caller may destroy texture afterwards.
	/// </summary>
	public void Init(Texture2D texture, int left, int right, int top, int bottom)
	{
		int w = right - left + 1;
		int h = bottom - top + 1;
		Color32[] source = texture.GetPixels32();
		Color32[] pixels = new Color32[w * h];
		// Texture rows run from the bottom, so the top bound is the higher row.
		int firstRow = texture.height - 1 - bottom;
		for (int y = 0; y < h; y++)
		{
			System.Array.Copy(source, (firstRow + y) * texture.width + left, pixels, y * w, w);
		}

		Texture2D cut = new Texture2D(w, h);
		cut.SetPixels32(pixels);
		cut.Apply();
		SetOriginalImage(cut);
		Destroy(cut);
	}

	/// <summary>
	/// Replaces the cloth with a copy of texture fitted into the designed box, the points back at
	/// its corners and the split in the middle.
	/// </summary>
	public void SetOriginalImage(Texture2D texture)
	{
		if (_cloth != null)
		{
			Destroy(_cloth);
		}
		_clothPixels = texture.GetPixels32();
		_cloth = new Texture2D(texture.width, texture.height);
		_cloth.SetPixels32(_clothPixels);
		_cloth.Apply();

		_unit = (_box.x > 0 && _box.y > 0) ? Mathf.Min(_box.x / _cloth.width, _box.y / _cloth.height) : 1f;
		RectTransform rect = GetComponent<RectTransform>();
		if (rect != null)
		{
			rect.sizeDelta = new Vector2(_cloth.width * _unit, _cloth.height * _unit);
		}

		_clothMiddle = _cloth.height / 2;
		ResetWarp();
	}

	/// <summary>
	/// The cloth row (from the top) where the upper part ends. Setting it moves the middle points
	/// to that fraction of the way down the left and right edges.
	/// </summary>
	public int ClothMiddle
	{
		get
		{
			return _clothMiddle;
		}
		set
		{
			_clothMiddle = Mathf.Clamp(value, 1, _cloth.height - 1);
			float t = (float)_clothMiddle / _cloth.height;
			SetPoint(2, Vector2.Lerp(PointAt(0), PointAt(4), t));
			SetPoint(3, Vector2.Lerp(PointAt(1), PointAt(5), t));
			Warp();
		}
	}

	public bool IsImageWarpActive
	{
		get
		{
			return _isImageWarpActive;
		}
		set
		{
			if (_isImageWarpActive != value)
			{
				_isImageWarpActive = value;
				ShowPoints();
			}
		}
	}

	/// <summary>
	/// Puts the points back on the corners of the unbent cloth and its middle row.
	/// </summary>
	public void ResetWarp()
	{
		if (_cloth == null)
		{
			return;
		}
		float halfW = _cloth.width * _unit / 2;
		float halfH = _cloth.height * _unit / 2;
		float middle = halfH - _clothMiddle * _unit;
		SetPoint(0, new Vector2(-halfW, halfH));
		SetPoint(1, new Vector2(halfW, halfH));
		SetPoint(2, new Vector2(-halfW, middle));
		SetPoint(3, new Vector2(halfW, middle));
		SetPoint(4, new Vector2(-halfW, -halfH));
		SetPoint(5, new Vector2(halfW, -halfH));
		Warp();
	}

	/// <summary>
	/// The garment as it is now: both parts bent into one new picture, clear around them, at the
	/// cloth's resolution. Null before Init.
	/// </summary>
	public Texture2D GetTexture2D()
	{
		if (_cloth == null)
		{
			return null;
		}
		return Render(true, true, _unit);
	}

	/// <summary>
	/// Turns the edge handles on or off; they show only while warping is active too.
	/// </summary>
	public void SetImageInteract(bool interact)
	{
		_interact = interact;
		ShowPoints();
	}

	void ShowPoints()
	{
		foreach (Transform point in edgePoints)
		{
			point.gameObject.SetActive(_interact && _isImageWarpActive);
		}
	}

	/// <summary>
	/// Creates the edge handles when they were not given.
	/// </summary>
	void MakeParts()
	{
		// Drags pass through the pictures to the garment's controller.
		upperImage.raycastTarget = false;
		lowerImage.raycastTarget = false;

		if (edgePoints == null || edgePoints.Length < 6)
		{
			edgePoints = new Transform[6];
			for (int i = 0; i < 6; i++)
			{
				GameObject point = MakeChild(PointNames[i]);
				point.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(60, 60);
				point.AddComponent<PointController>();
				edgePoints[i] = point.transform;
			}
		}
		ShowPoints();
	}

	GameObject MakeChild(string childName)
	{
		GameObject child = new GameObject(childName);
		child.transform.SetParent(transform);
		child.transform.localScale = Vector3.one;
		child.transform.localPosition = Vector3.zero;
		return child;
	}

	Vector2 PointAt(int i)
	{
		return edgePoints[i].localPosition;
	}

	void SetPoint(int i, Vector2 position)
	{
		edgePoints[i].localPosition = new Vector3(position.x, position.y, edgePoints[i].localPosition.z);
	}

	/// <summary>
	/// Re-renders both parts from where the points are now.
	/// </summary>
	void Warp()
	{
		for (int i = 0; i < 6; i++)
		{
			_warped[i] = PointAt(i);
		}
		if (_upperTexture != null)
		{
			Destroy(_upperTexture);
			Destroy(_lowerTexture);
		}
		// The parts are drawn no finer than they are shown.
		float step = Mathf.Max(1f, _unit);
		_upperTexture = Render(true, false, step);
		_lowerTexture = Render(false, true, step);
		Show(upperImage, _upperTexture, Bounds(true, false));
		Show(lowerImage, _lowerTexture, Bounds(false, true));
	}

	static void Show(RawImage image, Texture2D texture, Rect bounds)
	{
		image.texture = texture;
		image.rectTransform.localPosition = bounds.center;
		image.rectTransform.sizeDelta = bounds.size;
	}

	// The local area covered by the points of the chosen parts.
	Rect Bounds(bool upper, bool lower)
	{
		int first = upper ? 0 : 2;
		int last = lower ? 5 : 3;
		Vector2 min = PointAt(first), max = min;
		for (int i = first + 1; i <= last; i++)
		{
			min = Vector2.Min(min, PointAt(i));
			max = Vector2.Max(max, PointAt(i));
		}
		return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
	}

	/// <summary>
	/// Draws the chosen parts over their bounds, one output pixel per step local units: each is
	/// taken back through its part's perspective map to the cloth and sampled bilinearly; pixels
	/// outside stay clear.
	/// </summary>
	Texture2D Render(bool upper, bool lower, float step)
	{
		Rect bounds = Bounds(upper, lower);
		step = Mathf.Max(step, Mathf.Max(bounds.width, bounds.height) / MaxPictureSize);
		int w = Mathf.Max(1, Mathf.CeilToInt(bounds.width / step - 0.01f));
		int h = Mathf.Max(1, Mathf.CeilToInt(bounds.height / step - 0.01f));

		int cw = _cloth.width, ch = _cloth.height;
		float[] upperMap = upper ? PartMap(0, 0, _clothMiddle) : null;
		float[] lowerMap = lower ? PartMap(2, _clothMiddle, ch) : null;

		Color32[] pixels = new Color32[w * h];
		for (int y = 0; y < h; y++)
		{
			float ly = bounds.yMin + (y + 0.5f) * bounds.height / h;
			for (int x = 0; x < w; x++)
			{
				float lx = bounds.xMin + (x + 0.5f) * bounds.width / w;
				Vector2 source;
				if (upperMap != null && Map(upperMap, lx, ly, out source) && source.y >= 0 && source.y < _clothMiddle && source.x >= 0 && source.x < cw)
				{
					pixels[y * w + x] = Sample(source);
				}
				else if (lowerMap != null && Map(lowerMap, lx, ly, out source) && source.y >= _clothMiddle && source.y < ch && source.x >= 0 && source.x < cw)
				{
					pixels[y * w + x] = Sample(source);
				}
			}
		}

		Texture2D result = new Texture2D(w, h);
		result.SetPixels32(pixels);
		result.Apply();
		return result;
	}

	// The perspective map from the local corners of the part whose top points start at index
	// first to the cloth rows fromRow..toRow (x right, y down).
	float[] PartMap(int first, int fromRow, int toRow)
	{
		Vector2[] from = { PointAt(first), PointAt(first + 1), PointAt(first + 2), PointAt(first + 3) };
		Vector2[] to = { new Vector2(0, fromRow), new Vector2(_cloth.width, fromRow), new Vector2(0, toRow), new Vector2(_cloth.width, toRow) };
		return Homography(from, to);
	}

	static bool Map(float[] m, float x, float y, out Vector2 mapped)
	{
		float d = m[6] * x + m[7] * y + 1f;
		if (Mathf.Abs(d) < 1e-8f)
		{
			mapped = Vector2.zero;
			return false;
		}
		mapped = new Vector2((m[0] * x + m[1] * y + m[2]) / d, (m[3] * x + m[4] * y + m[5]) / d);
		return true;
	}

	// Bilinear sample of the cloth at (x right, y down) in pixels, pixel centres at .5.
	Color32 Sample(Vector2 p)
	{
		int cw = _cloth.width, ch = _cloth.height;
		float sx = Mathf.Clamp(p.x - 0.5f, 0, cw - 1);
		float sy = Mathf.Clamp(ch - 0.5f - p.y, 0, ch - 1);
		int x0 = (int)sx, y0 = (int)sy;
		int x1 = Mathf.Min(x0 + 1, cw - 1), y1 = Mathf.Min(y0 + 1, ch - 1);
		float fx = sx - x0, fy = sy - y0;
		Color32 bottom = Lerp(_clothPixels[y0 * cw + x0], _clothPixels[y0 * cw + x1], fx);
		Color32 top = Lerp(_clothPixels[y1 * cw + x0], _clothPixels[y1 * cw + x1], fx);
		return Lerp(bottom, top, fy);
	}

	static Color32 Lerp(Color32 a, Color32 b, float t)
	{
		return new Color32((byte)(a.r + (b.r - a.r) * t + 0.5f), (byte)(a.g + (b.g - a.g) * t + 0.5f), (byte)(a.b + (b.b - a.b) * t + 0.5f), (byte)(a.a + (b.a - a.a) * t + 0.5f));
	}

	/// <summary>
	/// The 8 coefficients of the perspective map taking from[i] to to[i], by Gaussian elimination;
	/// null when the corners are degenerate.
	/// </summary>
	static float[] Homography(Vector2[] from, Vector2[] to)
	{
		double[,] a = new double[8, 9];
		for (int i = 0; i < 4; i++)
		{
			double x = from[i].x, y = from[i].y, u = to[i].x, v = to[i].y;
			double[] rowU = { x, y, 1, 0, 0, 0, -x * u, -y * u, u };
			double[] rowV = { 0, 0, 0, x, y, 1, -x * v, -y * v, v };
			for (int j = 0; j < 9; j++)
			{
				a[2 * i, j] = rowU[j];
				a[2 * i + 1, j] = rowV[j];
			}
		}
		for (int col = 0; col < 8; col++)
		{
			int pivot = col;
			for (int r = col + 1; r < 8; r++)
			{
				if (System.Math.Abs(a[r, col]) > System.Math.Abs(a[pivot, col]))
				{
					pivot = r;
				}
			}
			if (System.Math.Abs(a[pivot, col]) < 1e-9)
			{
				return null;
			}
			for (int j = 0; j < 9; j++)
			{
				double t = a[col, j];
				a[col, j] = a[pivot, j];
				a[pivot, j] = t;
			}
			for (int r = 0; r < 8; r++)
			{
				if (r != col)
				{
					double f = a[r, col] / a[col, col];
					for (int j = col; j < 9; j++)
					{
						a[r, j] -= f * a[col, j];
					}
				}
			}
		}
		float[] m = new float[8];
		for (int i = 0; i < 8; i++)
		{
			m[i] = (float)(a[i, 8] / a[i, i]);
		}
		return m;
	}
}
