/*
 * Freehand drawing pad over a 360x594 texture. A pointer press starts a stroke, and each frame
 * while the mouse is held Update draws an OpenCV line from the previous point to the current one
 * into memoMat, then copies memoMat into memoTexture, which memoImage shows. Releasing the mouse
 * ends the stroke. Screen positions are mapped to memo pixels by ScreenToMemo. A separate list of
 * prefab text boxes is switched between move and edit mode together, and opening or closing sets
 * the menu animator's isOpen flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using OpenCVForUnity;

public class UIMemo : MonoBehaviour, IPointerDownHandler
{

	public Image memoImage;
	private Texture2D memoTexture;
	private Mat memoMat;
	private bool nowDrawing = false;

	/// <summary>
	/// Pos is the current point and prevPos the start of the next segment. A segment is drawn only
	/// when Pos differs from prevprevPos, the point before prevPos.
	/// </summary>
	private Vector2 Pos = Vector2.zero;
	private Vector2 prevPos = Vector2.zero;
	private Vector2 prevprevPos = Vector2.zero;
	private int lineThickness = 3;
	/// <summary>
	/// Scales screen pixels to a 1920-pixel-high reference screen.
	/// </summary>
	private float screenToMemo;

	public GameObject memoBoxPrefab;
	public GameObject memoContent;
	public GameObject memoText;

	public GameObject openButton;

	public GameObject ButtonMenu;

	private Scalar color;

	static int width = 1080;
	static int height = 1780;

	/// <summary>
	/// The memo is one third of the 1080x1780 reference area: 1080 / 3 = 360, and 1780 / 3 rounded
	/// up is 594.
	/// </summary>
	static int memoWidth = 360;
	static int memoHeight = 594;

	bool panelIsOpen = false;

	List<GameObject> memoBoxList = new List<GameObject>();

	// Use this for initialization
	void Start()
	{
		memoTexture = new Texture2D(memoWidth, memoHeight, TextureFormat.ARGB32, false);

		Color clearColor = Color.clear;
		Color[] colorArray = new Color[width * height];
		for (int i = 0; i < colorArray.Length; i++)
		{
			colorArray[i] = clearColor;
		}
		memoTexture.SetPixels(colorArray);
		memoTexture.Apply();

		if (memoImage == null)
			return;

		Rect rect = new Rect(0, 0, memoWidth, memoHeight);
		memoImage.sprite = Sprite.Create(memoTexture, rect, Vector2.one / 2);
		memoImage.type = Image.Type.Simple;

		//OpenCVForUnity-------------
		memoMat = new Mat(memoHeight, memoWidth, CvType.CV_8UC4);
		Utils.texture2DToMat(memoTexture, memoMat);
		//OpenCVForUnity-------------

		screenToMemo = 1920.0f / Screen.height;
		// Black with alpha 200 while drawing; OnChangeClearMemoAndDrawing switches the alpha.
		color = new Scalar(0, 0, 0, 200);

	}

	// Update is called once per frame
	void Update()
	{

		// Release is checked before drawing, so the frame of release draws no segment.
		if (Input.GetMouseButtonUp(0))
		{
			nowDrawing = false;
		}

		if (nowDrawing)
		{
			Pos = ScreenToMemo(Input.mousePosition);

			if (prevprevPos != Pos)
			{
				//OpenCVForUnity-------------
				Imgproc.line(memoMat, new Point(prevPos.x, prevPos.y), new Point(Pos.x, Pos.y), color, lineThickness, 16, 0);

				// The whole Mat is copied to the texture each time a segment is drawn.
				Utils.matToTexture2D(memoMat, memoTexture);
				//OpenCVForUnity-------------
				prevprevPos = prevPos;
				prevPos = Pos;
			}

		}

	}

	#region delegation_method
	public void OnPointerDown(PointerEventData eventData)
	{
		nowDrawing = true;
		prevPos = ScreenToMemo(eventData.position);
		// Resetting prevprevPos lets the first frame of a stroke draw even at a point seen in the
		// last stroke.
		prevprevPos = Vector2.zero;
	}
	#endregion


	#region utility_method
	/// <summary>
	/// The content is a 9:16 column (0.5625) centred on screen, so the side margins are removed and
	/// y is flipped, since screen y runs up and Mat rows run down. On a 1080x1920 screen, (540,
	/// 960) maps to (540, 960) and then, times 594/1780, to about (180, 320).
	/// </summary>
	private Vector2 ScreenToMemo(Vector2 v)
	{
		float widthScale = 0.5625f;
		float fakeScreenWidth = Screen.height * widthScale;
		float marginWidth = (Screen.width - fakeScreenWidth) / 2;

		Vector2 answer;
		answer.x = (v.x - marginWidth) * screenToMemo;
		answer.y = 1920 - v.y * screenToMemo;

		answer *= (float)memoHeight / height;

		return answer;
	}
	#endregion

	#region public_method
	public void OnChangeClearMemoAndDrawing(bool toggle)
	{
		if (toggle)
		{
			color.val[3] = 200;
			lineThickness = 3;
		}
		else
		{
			color.val[3] = 0;
			lineThickness = 20;
		}
	}

	/// <summary>
	/// The new box starts at (-150, -900), is given this panel so it can remove itself, and every
	/// box, the new one included, goes to move mode.
	/// </summary>
	public void CreateMemoBox()
	{
		GameObject memoBox = Instantiate(memoBoxPrefab);
		memoBox.transform.SetParent(memoContent.transform);
		memoBox.transform.localScale = Vector3.one;
		memoBox.transform.localPosition = new Vector3(-150, -900);

		memoBox.GetComponent<UIMemoTextBox>().SetParent(gameObject);

		memoBoxList.Add(memoBox);

		SetMemoBoxMove();
	}

	public void SetMemoBoxMove()
	{
		foreach (GameObject memoBox in memoBoxList)
		{
			UIMemoTextBox textBox = memoBox.GetComponent<UIMemoTextBox>();
			textBox.setMoveMode();
		}
	}

	public void SetMemoBoxEdit()
	{
		foreach (GameObject memoBox in memoBoxList)
		{
			UIMemoTextBox textBox = memoBox.GetComponent<UIMemoTextBox>();
			textBox.setEditMode();
		}
	}

	public void RemoveMemoBox(GameObject obj)
	{
		memoBoxList.Remove(obj);
		Destroy(obj);
	}

	public void ClearMemoBox()
	{
		foreach (GameObject memoBox in memoBoxList)
		{
			Destroy(memoBox);
		}
		memoBoxList.Clear();
	}

	public void setMemoBoxButtonVisible(bool isOn)
	{
		foreach (GameObject memoBox in memoBoxList)
		{
			memoBox.GetComponent<UIMemoTextBox>().resizeButton.SetActive(isOn);
			memoBox.GetComponent<UIMemoTextBox>().closeButton.SetActive(isOn);
		}
	}


	public void OpenMemo()
	{
		memoImage.gameObject.SetActive(true);
		memoText.SetActive(true);

		ButtonMenu.GetComponent<Animator>().SetBool("isOpen", true);
	}

	public void CloseMemo()
	{
		memoImage.gameObject.SetActive(false);
		memoText.SetActive(false);

		ButtonMenu.GetComponent<Animator>().SetBool("isOpen", false);
	}

	/// <summary>
	/// The panel counts as open while the open button is not interactable; setting it flips that
	/// button.
	/// </summary>
	public bool PanelIsOpen
	{
		get
		{
			return !openButton.GetComponent<Button>().interactable;
		}

		set
		{
			openButton.GetComponent<Button>().interactable = !value;
		}
	}
	#endregion
}
