/*
 * A memo text box built on an InputField that is either edited or dragged. Edit mode makes the
 * field interactable, while move mode makes it non-interactable and lets drags move it. The first
 * press in edit mode clears the starting text, the height follows the text, and removal goes
 * through the UIMemo panel given by SetParent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIMemoTextBox : MonoBehaviour, IDragHandler, IPointerDownHandler
{
	private InputField input;
	private RectTransform rect;

	public GameObject resizeButton;
	public GameObject closeButton;

	private GameObject MemoPanel;

	/// <summary>
	/// The initializer reads Screen.height when the component is created.
	/// </summary>
	private float screenToMemo = 1920.0f / Screen.height;
	private bool first = true;

	private string firstText = "텍스트박스";

	// Use this for initialization
	void Start()
	{
		input = GetComponent<InputField>();
		input.onValueChanged.AddListener((string a) => setDisplayText());
		rect = GetComponent<RectTransform>();

		input.text = firstText;


	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (first && input.interactable == true)
		{
			first = false;

			input.text = "";
		}
	}

	public void setDisplayText()
	{
		// Empty text leaves the height as it is.
		if (input.text != "")
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, input.preferredHeight + 10); // 마진이 되게 조금 더 높여준다.
	}

	public void setMoveMode()
	{
		// Fetched here too, since UIMemo can call this before Start has run.
		if (input == null)
			input = GetComponent<InputField>();

		input.interactable = false;
	}

	public void setEditMode()
	{
		if (input == null)
			input = GetComponent<InputField>();

		input.interactable = true;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (input.interactable == false)
		{
			// Centres the box on the mouse horizontally; only the half-width offset is divided by
			// screenToMemo, turning reference units back into screen pixels.
			rect.position = Input.mousePosition - new Vector3(rect.sizeDelta.x / 2, 0) / screenToMemo;
		}
	}

	public void SetParent(GameObject obj)
	{
		MemoPanel = obj;
	}

	public void RemoveMemoBox()
	{
		MemoPanel.GetComponent<UIMemo>().RemoveMemoBox(gameObject);
	}
}
