/*
 * Shows the stored shot texture fitted inside its Image rectangle, with its size in centimetres
 * and pixels. It lets the user resize the texture with OpenCV, send it to an image search, or move
 * to other scenes. OnClickPatternSizeApply hands the resized texture to DataManager.SetShotTexture
 * and reruns Start, which reads DataManager._textureShot again to redraw the picture and labels.
 */
using UnityEngine;
using UnityEngine.UI;
using OpenCVForUnity;

public class UIViewer : MonoBehaviour
{
	public enum STATUS
	{
		NONE = -1,
		PICKIMAGE,
	}

	public	SpriteRenderer	_renderSpritePick;

	public	GameObject		_imagePictureObj;

	public	Texture2D		_texOrigin;

    public Text PatternSizeText;
    public InputField PatternSizeWidth;
    public InputField PatternSizeHeight;

    public ImageSearchModule imageSearchModule;

	
	public	STATUS			_status;

    public  Image Button_View;
    public  Sprite ViewOff;
    public  Sprite ViewOn;

    // Use this for initialization
    void Start ()
	{
        DataManager.Instance().SignupToWWWHelper();

		Texture2D tex2d = DataManager.Instance()._textureShot;

		Image	image = _imagePictureObj.GetComponent<Image>();

		// With no picture stored there is nothing to show or measure.
		if(tex2d == null)
			return;

		image.sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f));

		// Label uses 160 pixels per inch, e.g. 320 px reads 5.08.
		PatternSizeText.text = PixelToCm(tex2d.width) + " X " + PixelToCm(tex2d.height);
		PatternSizeWidth.text = tex2d.width.ToString();
		PatternSizeHeight.text = tex2d.height.ToString();

		RectTransform rtrans = image.GetComponent<RectTransform>();
		// The rectangle keeps one side and shrinks the other to the texture's aspect ratio. A
		// 400x400 rect with an 800x400 texture (ratio 2 > 1) becomes 400x200, and with a 200x400
		// texture it becomes 200x400. The fit starts from the current sizeDelta, so a rerun of
		// Start fits within the rectangle already fitted.
		float rRectTransformSize	= rtrans.sizeDelta.x / rtrans.sizeDelta.y;
		float rTextureSize	= (float)tex2d.width / (float)tex2d.height;

		if(rTextureSize > rRectTransformSize)
			rtrans.sizeDelta = new Vector2(rtrans.sizeDelta.x, rtrans.sizeDelta.x / rTextureSize);
		else
			rtrans.sizeDelta = new Vector2(rtrans.sizeDelta.y * rTextureSize, rtrans.sizeDelta.y);
	}

	public	void	OnClickBack()
	{
		SceneChanger.Instance().ChangeSceneToBack();
	}

	public	void	OnClickEdit()
	{
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.FLAT);
	}

	public	void	OnClickColorEdit()
	{
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.COLOREDITOR);
	}

	public	void	OnClickView()
	{
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.PATTERNVIEW);
	}

	public	void	OnClickPatternSizeApply()
	{
		Texture2D tex2d = DataManager.Instance()._textureShot;

		// A three-channel 8-bit Mat of the shot's size receives its pixels before the new size is
		// checked.
		Mat	imgMat = new Mat(tex2d.height, tex2d.width, CvType.CV_8UC3);

		Utils.texture2DToMat(tex2d, imgMat);

		int w, h;
		// Empty, non-numeric or non-positive field text leaves the picture as it is.
		if(!int.TryParse(PatternSizeWidth.text, out w) || !int.TryParse(PatternSizeHeight.text, out h) || w <= 0 || h <= 0)
			return;

		// Nearest-neighbour resizing copies pixels without blending. For example, 100x50 to
		// 200x100 turns each pixel into a 2x2 block.
		Imgproc.resize(imgMat, imgMat, new Size(w, h), 0, 0, Imgproc.INTER_NEAREST);
		Texture2D texture = new Texture2D(w, h);
		Utils.matToTexture2D(imgMat, texture);
		DataManager.Instance().SetShotTexture (texture);

		Start();
	}

	public void OnClickImageSearch()
	{
		// Sends the texture behind the displayed sprite, which is the shot texture once Start has
		// found one.
		imageSearchModule.RequestTempImageSearch(_imagePictureObj.GetComponent<Image>().sprite.texture);
    }

	string PixelToCm(int pixel)
	{
		// Uses 160 pixels per inch and 2.54 cm per inch, formatted with the fixed-point "F"
		// format. For example, 480 px gives 7.62.
		float cm = ((float)pixel/160.0f) * 2.54f;
		return cm.ToString("F");
		
	}
}
