/*
 * Runs the simulation screen's action popup, which saves, shares or image-searches a screenshot of
 * the simulation area. Each capture coroutine first hides the panels in disableList, and hides the
 * memo touch area unless the memo is being kept. It then waits for the end of the frame and reads
 * a centred screen region into a texture; MakeScreenTexture restores the panels. If the memo has
 * changes, save and share first ask whether to include it, and the answer sets saveWithMemo before
 * the coroutine starts. Saving goes through NativeToolkit and reports back through a one-shot
 * OnImageSaved handler. Sharing writes a PNG to persistent data and hands it to NativeShare.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class UIPopupSimul : MonoBehaviour {
	public GameObject _popup;
	public GameObject popupButton;
	public Image _imageProduct; //Simulation Image Panel

	public Memo memo;
	public GameObject[] disableList;
	public GameObject[] enableList;
	/// <summary>
	/// Active states recorded when the panels are hidden and used to restore them, so
	/// setActiveOfPanels(false) must run before setActiveOfPanels(true).
	/// </summary>
	bool[] disableState;
	bool memoState;

	public NativeShare _nativeShare;

	bool saveWithMemo = false;

	public ImageSearchModule _imageSearchModule;

	// Use this for initialization
	void Start () {
		_popup.SetActive (false);
	}

	public void OnClickTogglePopup()
	{
		_popup.SetActive (!_popup.activeSelf);
	}

	public void ClosePopup()
	{
		_popup.SetActive (false);
	}

	void Update()
	{
		if (_popup.activeSelf)
		{
			if (Input.GetMouseButton(0))
			{
				// A held press outside both the popup and its toggle button closes the popup.
				// Presses on the toggle button are left to OnClickTogglePopup.
				if (!RectTransformUtility.RectangleContainsScreenPoint(
					_popup.GetComponent<RectTransform>(), Input.mousePosition) &&
				    !RectTransformUtility.RectangleContainsScreenPoint(
					popupButton.GetComponent<RectTransform>(), Input.mousePosition))
				{
					_popup.SetActive(false);
				}
			}
		}
	}

	public void OnClickSave()
	{

		_popup.SetActive (false);
		// Reset so a save without the dialog never keeps the memo because of an earlier choice.
		saveWithMemo = false;

		if (memo.IsDirty)
		{
			// Yes saves with the memo and no saves without it; both run the same coroutine.
			MessageBox.Instance.Show("메모를 함께 저장하시겠습니까?", null, 
				SaveWithMemo, SaveWithOutMemo);
		}
		else
		{
			StartCoroutine(SaveImage());
		}
	}

	private void SaveWithMemo()
	{
		saveWithMemo = true;
		StartCoroutine(SaveImage());
	}

	private void SaveWithOutMemo()
	{
		saveWithMemo = false;
		StartCoroutine(SaveImage());
	}

	public void OnClickViewer()
	{
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.GALLERY, true);
	}

	public void OnClickShare()
	{
		Debug.Log ("OnClickShare");
		
		_popup.SetActive (false);
		
		saveWithMemo = false;
		
		if (memo.IsDirty)
		{
			MessageBox.Instance.Show("메모와 함께 공유하시겠습니까?", null, 
				ShareWithMemo, ShareWithOutMemo);
		}
		else
		{
			StartCoroutine(ShareImage());
		}
	}

	private void ShareWithMemo()
	{
		saveWithMemo = true;
		StartCoroutine(ShareImage());
	}

	private void ShareWithOutMemo()
	{
		saveWithMemo = false;
		StartCoroutine(ShareImage());
	}

	public void OnClickImageSearch()
	{
		StartCoroutine(ScreenShotImageSearch());
	}

	private static Texture2D textureFromSprite(Sprite sprite)
	{
		// A sprite narrower than its texture is a sub-region, so that region is copied into a new
		// RGB24 texture. Otherwise the sprite's own texture is returned.
		if(sprite.rect.width != sprite.texture.width){
			Texture2D newTexture = new Texture2D((int)sprite.rect.width,(int)sprite.rect.height, TextureFormat.RGB24, false);
			Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
				(int)sprite.textureRect.y,
				(int)sprite.textureRect.width,
				(int)sprite.textureRect.height);
			newTexture.SetPixels(newColors);
			newTexture.Apply();
			
			byte[] textureByte = newTexture.GetRawTextureData();
			newTexture.LoadImage(textureByte);
			
			return newTexture;
		}else
			return sprite.texture;
	}
    

	private Texture2D MakeScreenTexture()
	{
		Texture2D picture;
		// Layout assumes a 1920-high reference; the capture is 9:16 wide (0.5625 of height), at most
		// the screen's width, and centred horizontally. At 1080x1920: 1080 wide, 1509 high, starting
		// 201 up.
		float widthSpaceWeight = (float)Screen.height / (float)1920;
		float widthScaleFactor = 0.5625f;
		float newWidth = Mathf.Min((float)Screen.height * widthScaleFactor, (float)Screen.width);
		float newWidthSpace = ((float)Screen.width - newWidth) / 2;

		picture = new Texture2D((int)newWidth, (int)((float)Screen.height - 410 * widthSpaceWeight - 1), TextureFormat.RGB24, false);
		
		if (picture == null)
		{
			return null;
		}

		Rect capOrgPos = new Rect(newWidthSpace, 200 * widthSpaceWeight + 1, picture.width, picture.height);
		picture.ReadPixels(capOrgPos, 0, 0);
		picture.Apply();
		
		// Panels are restored only after ReadPixels, so callers hide them and wait for the end of
		// the frame before calling this.
		setActiveOfPanels(true);

		return picture;
	}

	void setActiveOfPanels(bool isOn)
	{
		if (!isOn)
		{
			disableState = new bool[ disableList.Length];
		}

		// Null entries are skipped in both directions.
		for (int i = 0; i < disableList.Length; i++)
		{
            if (disableList[i] == null) continue;

			if (isOn)
			{
				disableList[i].SetActive(disableState[i]);	
			}
			else
			{
				disableState[i] = disableList[i].activeSelf;
				disableList[i].SetActive(false);	
			}
		}
		
		// When the memo is saved or shared, its touch area stays visible in the capture.
		if (!saveWithMemo)
		{
			if (isOn)
			{
				memo.TouchArea.gameObject.SetActive(memoState);
			}
			else
			{
				memoState = memo.TouchArea.gameObject.activeSelf;
				memo.TouchArea.gameObject.SetActive(false);	
			}
		}

        // enableList is the opposite of disableList: shown only during a capture.
        for (int i = 0; i < enableList.Length; ++i)
        {
            enableList[i].SetActive(!isOn);
        }
	}
    
    IEnumerator ScreenShotImageSearch()
    {
        setActiveOfPanels(false);

        // Waiting lets the frame render with the panels hidden before the screen is read.
        yield return new WaitForEndOfFrame ();
    
                
        Texture2D picture = MakeScreenTexture();
        Debug.Log ("Share Start");
        _imageSearchModule.RequestTempImageSearch(picture);
        Destroy(picture);
    }
    
	IEnumerator SaveImage()
	{
		setActiveOfPanels(false);

		yield return new WaitForEndOfFrame ();

		Texture2D picture = MakeScreenTexture();
		
		// The file name joins the date prefix and a six-digit hour, minute and second, for example
		// 090507 at 09:05:07.
		string imgname = DateTime.Now.ToString("hhmmss");
		
		string datePrefix = DateTime.Now.ToString("yyyyMMdd_");
	    
		// NativeToolkit Controller
        DataManager.CheckFolder(DataManager.Instance().filePath + "/DPing");
        DataManager.CheckFolder(DataManager.Instance().filePath + "/DPing/DPingSimulation");
        
		// Subscribed on each save and removed in OnImageSaved, so each save raises one alert.
		NativeToolkit.OnImageSaved += OnImageSaved;
		Debug.Log("gallery path = " + DataManager.Instance().filePath);

		NativeToolkit.SaveImage(picture, "DPing/DPingSimulation/DPingSim_" + datePrefix + imgname, "png");
		Destroy(picture);
	}

	IEnumerator ShareImage()
	{
        _popup.gameObject.SetActive(false);

		setActiveOfPanels(false);

		yield return new WaitForEndOfFrame();
		
		Texture2D picture = MakeScreenTexture();

		if (picture == null)
		{
			Debug.Log("textureFromSprite is null");
		}
		else
		{
			Debug.Log("setting image path");
			
			// The share file has a fixed name and is overwritten by every share.
			string imagePath = Application.persistentDataPath + "/tempProduct.png";
			
			Debug.Log("encode texture");
			var pngData = picture.EncodeToPNG();
			Debug.Log("write bytes");
			System.IO.File.WriteAllBytes(imagePath, pngData); //Image Data 읽어올 때,url 형식으로
			Destroy(picture);
			Debug.Log("ShareImage : " + imagePath);
			
			_nativeShare.Share("DPing Image", imagePath, "","");
		}
		yield return new WaitForEndOfFrame ();
	}
	//NativeShare
	
	void OnImageSaved(string i_path)
	{
		// Unsubscribes first, so a later save does not trigger this alert twice.
		NativeToolkit.OnImageSaved -= OnImageSaved;
		string relativeFilePath = DataManager.StringTrimmerForFileAndFolder(i_path, "/DPing"); //앞 경로 잘라내고 뒤에 사용자 지정 경로만 사용하도록 Trimmer
		NativeToolkit.ShowAlert("이미지가 저장되었습니다.", relativeFilePath, null, "Ok"); //Callback
	}
}
