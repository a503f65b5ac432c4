/*
 * Recolours a captured image so that its average colour moves to a colour picked on an HSL wheel.
 * Start takes DataManager's shot texture, or testTexture when there is none. It makes a 512x512
 * preview copy, fits the RawImage to the image's aspect ratio and seeds the wheel and arrow from
 * the average colour's HSL. UpdateTexture and OnClickSave shift every pixel by the same RGB
 * difference: the first on the preview, the second on a full-size copy saved through
 * NativeToolkit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIColorEditor : MonoBehaviour {

	public Texture2D testTexture;
	public RawImage resultImage;
	public Color averageColor;

	public HSLColorWheelBehaviour colorWheel;
	public HSLArrowBehaviour arrow;

	Texture2D sampleTexture;
	Texture2D resizeTexture;
	Texture2D resultTexture;

    /// <summary>
    /// Hue is in degrees from 0 to 360, and saturation and lightness are from 0 to 1, the ranges
    /// HSLToRGB and RGBToHSL use.
    /// </summary>
    public class HSL
    {
        public float Hue;
		public float Saturation;
		public float Lightness;

		public HSL()
        {
            Hue = 0;
            Saturation = 0;
            Lightness = 0;
        }
    }

    void Start () {
		    
		Texture2D sampleTexture = DataManager.Instance ()._textureShot;

		if (sampleTexture != null) {
            this.sampleTexture = sampleTexture;
		} else {
			sampleTexture = testTexture;
			this.sampleTexture = testTexture;
		}

		resizeTexture = new Texture2D (sampleTexture.width, sampleTexture.height);
		resizeTexture.SetPixels (sampleTexture.GetPixels ());
		resizeTexture.Apply ();

		TextureScale.Bilinear (resizeTexture, 512, 512);

		// resultTexture is what the RawImage shows, while resizeTexture keeps the unedited scaled
		// pixels, so each recolour starts from them and edits do not add up.
		resultTexture = new Texture2D (512, 512);
		resultTexture.SetPixels (resizeTexture.GetPixels ());
		resultTexture.Apply ();

		resultImage.texture = resultTexture;
		RectTransform rt = resultImage.GetComponent<RectTransform> ();

		float rtRatio = rt.sizeDelta.x / rt.sizeDelta.y;
		float textureRatio = (float)sampleTexture.width / (float)sampleTexture.height;

		// Shrinks one side of the RawImage to match the image. Example: a 200x200 rect and a
		// 1600x900 image give textureRatio 1.78 > 1, so the size becomes 200 x 112.5.
		if (textureRatio > rtRatio) {
			rt.sizeDelta = new Vector2 (rt.sizeDelta.x, rt.sizeDelta.x / textureRatio);
		} else {
			rt.sizeDelta = new Vector2 (rt.sizeDelta.y * textureRatio, rt.sizeDelta.y);
		}

		averageColor = GetAverageRGB ();

        HSL averageHsl = RGBToHSL (averageColor);

        arrow.saturation = averageHsl.Saturation;
		arrow.lightness = averageHsl.Lightness;

		colorWheel.UpdateWithHue (averageHsl.Hue);
    }
    
	/// <summary>
	/// Averages the full-size sample by filling a 256-bin histogram per channel and summing bin
	/// value times count. Each channel is truncated to 0-255 first, so the result is quantised to
	/// 8-bit steps.
	/// </summary>
	private Color GetAverageRGB() 
    {
		Color[] pixels = sampleTexture.GetPixels ();

		int[,] histogram = new int[3,256];

        int totalEffectivePixel = 0;

		for (int v = 0; v < sampleTexture.height; v++) 
        {
			for (int u = 0; u < sampleTexture.width; u++)
            {
                int index = v * sampleTexture.width + u;

				histogram[0, (int)(pixels[index].r * 255)]++;
				histogram[1, (int)(pixels[index].g * 255)]++;
				histogram[2, (int)(pixels[index].b * 255)]++;

				totalEffectivePixel++;
			}
		}

		long avgR = 0;
		long avgG = 0;
		long avgB = 0;

		for (int x = 0; x < 256; x++) 
        {
			if (histogram [0, x] > 0) {
				avgR += (long)x * histogram [0, x];
			}

			if (histogram [1, x] > 0) {
				avgG += (long)x * histogram [1, x];
			}

			if (histogram [2, x] > 0) {
				avgB += (long)x * histogram [2, x];
			}
		}

		Color result = new Color( (float)avgR / totalEffectivePixel / 255f, (float)avgG / totalEffectivePixel / 255f, (float)avgB / totalEffectivePixel / 255f );

		return result;
	}

	public void UpdateTextureWithHSL(HSL hsl)
    {
		UpdateTexture (HSLToRGB (hsl));
	}

	/// <summary>
	/// Subtracts the difference between the average and the target from each preview pixel, so the
	/// average lands on the target wherever no channel clamps; alpha is left alone. Example:
	/// average red 0.6 and target red 0.4 give delta 0.2, so a pixel with red 0.7 becomes 0.5.
	/// </summary>
	public void UpdateTexture(Color color)
	{
		Color delta = new Color ();
		delta.r = averageColor.r - color.r;
		delta.g = averageColor.g - color.g;
		delta.b = averageColor.b - color.b;

		// Before Start has run, resizeTexture is null and a call changes nothing.
		if(resizeTexture == null)
		{
			return;
		}

		Color[] pixels = resizeTexture.GetPixels ();

		for (int i = 0; i < resizeTexture.height; i++) 
		{
			for (int j = 0; j < resizeTexture.width; j++)
			{
				int index = i * resizeTexture.width + j;

				pixels[index].r = Mathf.Clamp(pixels[index].r - delta.r, 0f, 1f);
				pixels[index].g = Mathf.Clamp(pixels[index].g - delta.g, 0f, 1f);
				pixels[index].b = Mathf.Clamp(pixels[index].b - delta.b, 0f, 1f);
			}
		}

		resultTexture.SetPixels (pixels);
		resultTexture.Apply ();
	}

	public void OnClickBack()
	{
		SceneChanger.Instance().ChangeSceneToBack();
	}

	/// <summary>
	/// Applies the same shift as UpdateTexture, using the arrow's resultColor, to a new texture at
	/// the sample's full size, so the saved file keeps the original resolution.
	/// </summary>
	public void OnClickSave()
	{
		Texture2D tex = new Texture2D (sampleTexture.width, sampleTexture.height);

		Color delta = new Color ();
		delta.r = averageColor.r - arrow.resultColor.r;
		delta.g = averageColor.g - arrow.resultColor.g;
		delta.b = averageColor.b - arrow.resultColor.b;

		if(sampleTexture == null)
		{
			return;
		}

		Color[] pixels = sampleTexture.GetPixels ();

		for (int i = 0; i < sampleTexture.height; i++) 
		{
			for (int j = 0; j < sampleTexture.width; j++)
			{
				int index = i * sampleTexture.width + j;

				pixels[index].r = Mathf.Clamp(pixels[index].r - delta.r, 0f, 1f);
				pixels[index].g = Mathf.Clamp(pixels[index].g - delta.g, 0f, 1f);
				pixels[index].b = Mathf.Clamp(pixels[index].b - delta.b, 0f, 1f);
			}
		}

		tex.SetPixels (pixels);
		tex.Apply ();

		// OnImageSaved removes itself when it runs, so each save adds one subscription for a
		// single callback.
		NativeToolkit.OnImageSaved += OnImageSaved;
		ulong time = (ulong)System.DateTime.Now.ToBinary ();
        NativeToolkit.SaveImage (tex, "DPing/DPingPattern/DPingPattern_" + time, "png");

		UnityEngine.Object.DestroyImmediate (tex);
	}

	private void OnImageSaved(string i_path)
	{
		NativeToolkit.OnImageSaved -= OnImageSaved;

		string path = DataManager.StringTrimmerForFileAndFolder(i_path, "/DPing");

		NativeToolkit.ShowAlert ("이미지가 저장되었습니다.", path, null, "Ok");
	}
		
	#region HSL with RGB
	/// <summary>
	/// C is the chroma, m lifts every channel to the lightness, and X is the middle component for
	/// the hue's 60-degree sector. Example: h 120, s 1 and l 0.5 give C 1, m 0 and X 0, which is
	/// pure green. Hues outside 0 to 360, including 360 itself, return a default Color, which is
	/// clear black.
	/// </summary>
	public static Color HSLToRGB(float h, float s, float l)
	{
        float C = (1 - Mathf.Abs(2 * l - 1)) * s;
        float m = l - 0.5f * C;
        float X = C * (1 - Mathf.Abs((h / 60.0f) % 2 - 1));
        float r, g, b;

        if(h >= 0 && h < 60)
        {
            r = C;
            g = X;
            b = 0;            
        }
        else if(h >= 60 && h < 120)
        {
            r = X;
            g = C;
            b = 0;

        }

        else if(h >= 120 && h < 180)
        {
            r = 0;
            g = C;
            b = X;

        }

        else if(h >= 180 && h < 240)
        {
            r = 0;
            g = X;
            b = C;

        }

        else if(h >= 240 && h < 300)
        {
            r = X;
            g = 0;
            b = C;

        }

        else if(h >= 300 && h < 360)
        {
            r = C;
            g = 0;
            b = X;

        }

        else
        {
            return new Color();
        }

        return new Color(r + m, g + m, b + m);
	}

    public static Color HSLToRGB(HSL hsl)
    {
        return HSLToRGB(hsl.Hue, hsl.Saturation, hsl.Lightness);
    }

    /// <summary>
    /// Lightness is the mid-point of the largest and smallest channels; saturation and a hue sector
    /// come from whichever channel is largest, and the hue is then scaled to degrees. Example: (1,
    /// 0.5, 0) gives lightness 0.5, saturation 1 and hue 0.5 x 60 = 30.
    /// </summary>
    public static HSL RGBToHSL(Color color)
    {
		float max = Mathf.Max (color.r, color.g, color.b);
		float min = Mathf.Min (color.r, color.g, color.b);

		HSL result = new HSL ();

		result.Lightness = (max + min) / 2;

        if (max == min) 
        {
			result.Saturation = 0;
			result.Hue = 0;
		} 
        else 
        {
			if (result.Lightness <= 0.5) {
				result.Saturation = (max - min) / (max + min);
			} else {
				result.Saturation = (max - min) / (2 - max - min);
			}

			float diff = max - min;

			if (color.r == max) {
				result.Hue = (color.g - color.b) / diff; 
			}
            else if (color.g == max) {
				result.Hue = 2 + (color.b - color.r) / diff; 
			}
            else if (color.b == max) {
				result.Hue = 4 + (color.r - color.g) / diff; 
			}

			result.Hue *= 60;
			if (result.Hue < 0) {
				result.Hue += 360;
			}

		}

		return result;
	}
	#endregion
}
