/*
 * Slides a panel toward _posOpen or _posClose in Update. Open and Close set the target, start the
 * move, and update the open-button image, the popup button, the memo, child panels and a paired
 * image-manager panel. Each frame moves a quarter of the remaining distance, at least 5 units, and
 * snaps when the distance is under 2.5. After the snap it hides the viewports if closing and sends
 * "OnMoveFinished".
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMove : MonoBehaviour
{
	public Vector3 _posOpen = Vector3.zero;
	public Vector3 _posClose = Vector3.zero;
	public bool _isOpen = false;
	public bool _isMoveStart = true;

	static float speed = 0.25f;

	public UIImageClickHandle openButton;
	public bool isImageManager = false;
	public UIPanelMove ImageManager;
	public UIMemo memo;
	public Button buttonPopup;
	public GameObject[] Viewport;

	public UIPanelMove[] ChildPanels;

	// Use this for initialization
	void Start()
	{

	}

	public void Open()
	{
		_isOpen = true;
		_isMoveStart = true;

		foreach (GameObject obj in Viewport)
		{
			obj.SetActive(true);
		}

		if (openButton != null)
		{
			openButton.SetButtonImage(true);
		}


		if (ImageManager != null)
		{
			// The paired panel is given the opposite unit direction. Its own Open then scales that
			// by a third of its width; for example, _posOpen (300, 0) becomes (-1, 0), and with a
			// width of 600 it becomes (-200, 0).
			ImageManager.SetOpenPosition(-_posOpen.normalized);
			ImageManager.Open();
		}
		else if (isImageManager)
		{
			SetOpenPosition(_posOpen * GetComponent<RectTransform>().sizeDelta.x / 3);
		}

		if (buttonPopup != null)
		{
			buttonPopup.interactable = false;
		}
	}

	public void Close()
	{
		_isOpen = false;
		_isMoveStart = true;

		// A closing panel sends OnMoveFinished(false) at once and again when it arrives.
		SendMessage("OnMoveFinished", _isOpen, SendMessageOptions.DontRequireReceiver);

		if (openButton != null)
		{
			openButton.SetButtonImage(false);
		}

		if (ImageManager != null)
		{
			ImageManager.Close();
		}

		if (memo != null)
		{
			memo.PanelIsOpen = false;
		}

		if (buttonPopup != null)
		{
			buttonPopup.interactable = true;
		}

		// Closing cascades through the child panels.
		foreach (UIPanelMove childPanel in ChildPanels)
		{
			childPanel.Close();
		}
	}

	public void OpenButtonClick()
	{
		if (_isOpen) Close();
		else Open();
	}

	public void SetOpenPosition(Vector3 pos)
	{
		_posOpen = pos;
	}

	// Update is called once per frame
	void Update()
	{
		if (_isMoveStart)
		{
			Vector3 vec = _isOpen ? _posOpen : _posClose;
			vec -= this.transform.localPosition;

			Vector3 move = vec * speed;
			// Steps shorter than 5 units are raised to 5, and the snap check below uses the
			// distance measured before this frame's step.
			move = move.magnitude < 5 ? move.normalized * 5 : move;

			this.transform.localPosition += move;

			if (vec.magnitude < 2.5f)
			{

				if (_isOpen == false)
				{
					foreach (GameObject obj in Viewport)
					{
						obj.SetActive(false);
					}
				}

				this.transform.localPosition = _isOpen ? _posOpen : _posClose;
				_isMoveStart = false;

				SendMessage("OnMoveFinished", _isOpen, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
