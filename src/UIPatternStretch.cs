using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine.UI;

/// <summary>
/// Shows the clipped or shot texture as a tiled pattern, falling back to _texInit when neither is
/// set.
/// </summary>
public class UIPatternStretch : MonoBehaviour
{
    public Image _imagePattern;

	public Texture2D		_texInit;
	
	public Text PatternSizeText;
	public bool isStretchScene;

	Texture2D tex2d = null;
	
	void Start()
	{
		if (isStretchScene)
		{
			if (DataManager.Instance().ClipedTexture != null)
			{
				tex2d = Object.Instantiate(DataManager.Instance().ClipedTexture);
			}
		}
		else 
		{
			if(DataManager.Instance()._textureShot != null)
				tex2d = Object.Instantiate(DataManager.Instance()._textureShot);
		}
		if(tex2d == null)
			tex2d = _texInit;

		// Size label is computed from the unresized texture, so it reflects the source pixels.
		PatternSizeText.text = PixelToCm(tex2d.width) + " X " + PixelToCm(tex2d.height);

		tex2d = TextureAndMatUtil.ResizeTextureByMaximum(tex2d, 512, 512);

		// Finds how many copies fit under 1024 px wide; e.g. width 300 stops at i 4 and steps back
		// to 3. If none reach 1024, i ends at 10.
		int i = 1;
		for (i = 1; i < 10; i++)
        {
			if (i*tex2d.width >= 1024)
			{
				i--;
				break;
            }
		}

        _imagePattern.rectTransform.sizeDelta = new Vector2(tex2d.width * i, tex2d.height * 3);

        if (isStretchScene)
		{
			Rect rt = new Rect(0, 0, tex2d.width, tex2d.height);
			_imagePattern.sprite = Sprite.Create(tex2d, rt, new Vector2(0.5f, 0.5f));
            _imagePattern.sprite.texture.filterMode = FilterMode.Point;
		}
		else 
		{
			PatternExpaned();
        }
	}

	public void PatternExpaned()
	{
		Rect rt;
		Vector2 pivot = new Vector2(0.5f, 0.5f);
		Texture2D tex;
		int w = tex2d.width;
		int h = tex2d.height;
		// Halves both sides together until each is at most 640, keeping the aspect ratio; e.g.
		// 1500x900 becomes 750x450, then 375x225.
		while(w > 640 || h > 640)
		{
			w /= 2; h /= 2;
        }
        // Scaling a copy leaves tex2d unchanged, so PatternExpaned can run again from the same
        // source.
        tex = Object.Instantiate(tex2d);
		TextureScale.Bilinear(tex, w, h);
        rt = new Rect(0, 0, w, h);
		_imagePattern.sprite = Sprite.Create(tex, rt, pivot);
        _imagePattern.sprite.texture.filterMode = FilterMode.Point;
    }

    public void Initiate()
	{
        Start();
    }

	string PixelToCm(int pixel)
	{
		// Treats 160 pixels as one inch, e.g. 320 px gives 5.08.
		float cm = ((float)pixel/160.0f) * 2.54f;
		return cm.ToString("F");

	}
}
