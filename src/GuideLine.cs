/*
 * Lets the user drag a UI element vertically between MinY and MaxY and reports its offset as a
 * fraction of MinY.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GuideLine : MonoBehaviour, IDragHandler
{
	private RectTransform rectTransform;

	public int MinY = -1073;
		
	public int MaxY = 0;
	private Vector3 dragPosition = Vector3.zero;
	public int speed = 1;
	// Use this for initialization
	void Start ()
	{
		rectTransform = GetComponent<RectTransform>();
	}

	public void OnDrag(PointerEventData eventData)
	{
		
		// Position and delta are truncated to int before clamping; x and z stay zero.
		dragPosition.y = Mathf.Clamp(((int)rectTransform.localPosition.y + ((int)eventData.delta.y * speed)), MinY, MaxY);
		rectTransform.localPosition = dragPosition;
	}
	
	public float AspectPosition()
	{
		var position = rectTransform.localPosition;
		// For example, y = -536.5 with MinY = -1073 gives 0.5, and y = 0 gives 0.
		return position.y / MinY;
	}
}
