/*
 * Implements a hue wheel. A press or drag turns the pointer's direction from the wheel's center
 * into an angle, normalized to the 0–360 range, which becomes the hue. UpdateWithAngle rotates the
 * Inspector to that angle and colors the handle and arrow base with that hue at full saturation
 * and half lightness. It then asks the arrow to refresh. Dragging stays on until Update sees the
 * left mouse button released.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HSLColorWheelBehaviour : MonoBehaviour, IPointerDownHandler, IDragHandler {
	bool nowDraggingHandle = false;

	public HSLArrowBehaviour HSLArrow;
	public RectTransform Inspector;
	public Image Handle;
	public Image HSLArrowBase;

	public Color ColorByHue; // 휠의 색

	public float hue; // 화살표의 각도

	// Use this for initialization
	void Start () {
		UpdateWithAngle (Inspector.localEulerAngles.z);
	}
	
	// Update is called once per frame
	void Update () {
		if (nowDraggingHandle) {
			if (Input.GetMouseButtonUp (0)) {
				nowDraggingHandle = false;
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		nowDraggingHandle = true;
		OnDrag (eventData);
	}

	public void OnDrag(PointerEventData eventData) {
		// Drags are ignored unless the press began on the wheel.
		if (!nowDraggingHandle)
			return;

		// 마우스의 위치와 월드에서의 앵커를 연결한 벡터
		Vector2 now = new Vector2 (eventData.position.x - transform.position.x, eventData.position.y - transform.position.y).normalized;
		Vector2 standard = Vector2.right;

		// 두 벡터의 각도차
		float angle = Vector2.Angle(standard, now);

		// 마우스가 월드에서 아래라면 각도를 -로
		if (Vector3.Cross(standard, now).z < 0)
			angle = -angle;

		// 화살표의 방향을 바꿈
		UpdateWithAngle (angle);
	}

	/// <summary>
	/// The hue is taken in degrees, the same unit as the drag angle.
	/// </summary>
	public void UpdateWithHue(float hue) {
		UpdateWithAngle (hue);
	}

	private void UpdateWithAngle(float angle) {
		hue = ClipAngle (angle);
		ColorByHue = UIColorEditor.HSLToRGB (hue, 1f, 0.5f);

		Inspector.eulerAngles = new Vector3 (0f, 0f, hue);
		Handle.color = ColorByHue;
		HSLArrowBase.color = ColorByHue;
		HSLArrow.UpdateWithSL ();
	}

	/// <summary>
	/// For example, -90 becomes 270 and 450 becomes 90, while exactly 360 is kept because the loop
	/// runs only above 360.
	/// </summary>
	private float ClipAngle(float angle) {
		float result = angle;
		while (result > 360f) { result -= 360f; }
		while (result < 0f) { result += 360f; }
		return result;
	}
}
