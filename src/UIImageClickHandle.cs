/*
 * Forwards a pointer-down on this UI element to the linked UISimulation and lets callers switch
 * the Image sprite between its on and off states.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIImageClickHandle : MonoBehaviour, IPointerDownHandler
{
	public Sprite onImage;
	public Sprite offImage;

	public UISimulation sim;

	// 클릭
	public void OnPointerDown(PointerEventData data)
	{
		sim.OnImageClickDown ();
	}

	public void SetButtonImage(bool open)
	{
		if (open) {
			GetComponent<Image> ().sprite = onImage;
		} else {
			GetComponent<Image> ().sprite = offImage;
		}
	}
}
