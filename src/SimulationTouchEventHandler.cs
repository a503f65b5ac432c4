/*
 * Reads input every frame to drive an image viewer. With at most one touch, a press records a
 * start point, and a release after OnPointerDown is classified as a swipe. A left or right swipe
 * goes to the UISimulation on the same object. With two touches, the change in finger spread sets
 * the zoom through setZoomScale, and their mean movement pans the ScrollRect on ImageManager.
 * setZoomScale clamps the scale, updates the label and cover, and scales the content. Start must
 * run before any pinch, because it caches that ScrollRect and its size.
 */
using UnityEngine;
using UnityEngine.UI;

internal class SimulationTouchEventHandler : MonoBehaviour {
	public Text zoomScaleText;

	private float zoomScale = 1;
	private bool imageClicked = false;

	private Vector3 _oldPos;

	//Check Swipe
	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;

	private UISimulation simulation;

	private ScrollRect sr;
	private float srWidth;
	private float srHeight;
	private bool setPinch = false;
	/// <summary>
	/// Spread change is divided by this: on a 1080-pixel-wide screen it is 108, so fingers moving
	/// 54 pixels further apart add 0.5 to the zoom.
	/// </summary>
	private float damping =  Screen.width / 10;
	private Vector2 pinchPosition = Vector3.zero;

	//Information
	public GameObject ImageCover;
	public RectTransform _imageContent;
	public GameObject ImageManager;

	public  void Initialize(){
		setZoomScale (1);
		_imageContent.anchoredPosition = Vector2.zero;
		_imageContent.localPosition = Vector2.zero;

	}

	// Use this for initialization
	void Start () {
		simulation = GetComponent<UISimulation>();
		sr = ImageManager.GetComponent<ScrollRect>();
		srWidth = sr.GetComponent<RectTransform>().sizeDelta.x;
		srHeight = sr.GetComponent<RectTransform>().sizeDelta.y;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.touchCount <= 1) {
			// 1.001 allows for float error, so only an unzoomed image or a press on the image lets
			// Swipe record presses.
			if(zoomScale <= 1.001f || imageClicked)
				if(!setPinch)
					Swipe ();
		
			// The first mouse-up after a pinch clears the flag, so that release is not read as a
			// swipe but the next gesture can be.
			if (Input.GetMouseButtonUp (0) && setPinch)
				setPinch = false;
		}
		else {
			// A pinch keeps its release from counting as a swipe.
			setPinch = true;
			MultiTouch ();
		}
		
	}

	private void Swipe()
	{
		if(Input.GetMouseButtonDown(0))
		{
			firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}
		
		// imageClicked is consumed here, so each press on the image yields at most one swipe.
		if(Input.GetMouseButtonUp(0)&&imageClicked)
		{
			imageClicked =false;
			secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
			
			//Normalize the 2d vector
			currentSwipe.Normalize();
			
			//swipe up
			if(currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
			{
			}
			//swipe down
			if(currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
			{
			}

			//swipe left
			if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
			{
				simulation.SwipeLeft();
			}
			//swipe right
			if(currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
			{
				simulation.SwipeRight();
			}
		}
	}

	private void MultiTouch ()
	{
		Touch touchZero = Input.GetTouch(0);
		Touch touchOne = Input.GetTouch(1);
		// Find the position in the previous frame of each touch.
		Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
		Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
		// Find the magnitude of the vector (the distance) between the touches in each frame.
		float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
		float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
		
		// Find the difference in the distances between each frame.
		float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;
		deltaMagnitudeDiff /= damping;

		float _zoom = zoomScale;
		_zoom += deltaMagnitudeDiff;
		setZoomScale (_zoom);

		// Mean finger movement pans opposite to the drag: 20 pixels right on a 600-wide view moves
		// the normalized position by 5*20/600 ≈ 0.17, clamped to 0..1.
		Vector2 tMid = (touchZero.deltaPosition + touchOne.deltaPosition) / 2;
		float speed = 5;
		float _hp = sr.horizontalNormalizedPosition - speed *tMid.x/srWidth;
		sr.horizontalNormalizedPosition = Mathf.Clamp(_hp,0,1);
		float _vp = sr.verticalNormalizedPosition - speed*tMid.y/srHeight;
		sr.verticalNormalizedPosition = Mathf.Clamp(_vp,0,1);
	}

	public void setZoomScale(float value)
	{
		// Any value is forced into 1..4 before use, so Initialize and MultiTouch can pass raw
		// numbers.
		zoomScale = value;
		
		// max scale
		zoomScale = Mathf.Min(zoomScale, 4);
		
		// min scale
		zoomScale = Mathf.Max(zoomScale, 1);

		// Below 1.01 counts as unzoomed: the label is cleared and the cover shown again.
		if(zoomScale <1.01f)
		{
			zoomScaleText.text = null;
			ImageCover.SetActive(true);
		}
		else
		{
			// "F" gives two decimals, so 2.5 shows as "2.50x".
			zoomScaleText.text = zoomScale.ToString("F")+"x";
			ImageCover.SetActive(false);
		}

		_imageContent.localScale = new Vector3(zoomScale, zoomScale, 1);
	}

	public void OnPointerDown(){
		imageClicked = true;
	}
}
