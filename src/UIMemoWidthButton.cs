/*
 * Dragging this handle sets the memo box width to the mouse's horizontal distance from the box in
 * reference units, at least 100, and then refits its height.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIMemoWidthButton : MonoBehaviour, IDragHandler
{

	public RectTransform memoText;
	private float screenToMemo = 1920.0f / Screen.height;

	public void OnDrag(PointerEventData eventData)
	{
		float width = ((Input.mousePosition.x - memoText.position.x) * screenToMemo);
		width = Mathf.Max(width, 100);
		memoText.sizeDelta = new Vector2(width, memoText.sizeDelta.y);
		memoText.GetComponent<UIMemoTextBox>().setDisplayText();
	}
}
