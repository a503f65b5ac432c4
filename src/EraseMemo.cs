/*
 * Provides the erasing mode. While the pointer is pressed, an eraser object follows the mouse with
 * smoothing. Strokes it touches arrive through Memo.OnPointerEnter; they are removed from
 * DrawManager and collected. Each press empties the collection, and pointer up notifies the parent
 * Memo only if something was erased. GetRecentCommand hands the collected strokes to an
 * EraseMemoCommand.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;

public class EraseMemo : Memoable {
	private bool isMousePressed;

	private List<Vector2> pointsList;
	private Vector3 mousePos;
	
	private List<UILineRenderer> _removedLines = new List<UILineRenderer> ();
	
	private Memo _memo;
	
	public DrawManager drawManager;
	
	public GameObject eraser;
	
	private Vector3 vel;
	private const float _eraserSmoothTime = 0.1f;
	
	private SMSubject _notifier = new SMSubject();
	
	#region MonoBehaviour implemented Functions
	void Start(){
		_memo = GetComponentInParent<Memo> ();
        _notifier.Attach (_memo);
	}
	#endregion

	#region Memoable implmented Functions

	public override MemoCommand GetRecentCommand(){
		return new EraseMemoCommand (_removedLines, drawManager);
	}
	
	public override void MemoUpdate ()
	{
		if (isMousePressed){
			// vel carries the smoothing velocity between frames, and the eraser reaches the
			// pointer over about 0.1 seconds.
			eraser.transform.position = Vector3.SmoothDamp(eraser.transform.position, Input.mousePosition, ref vel, _eraserSmoothTime);
		}
	}

	public override void OnMemoPointerDown ()
	{
		_removedLines.Clear ();
		isMousePressed = true;
		// The eraser jumps straight to the press point; without this it would glide there from its
		// old position and could erase strokes along the way.
		eraser.transform.position = Input.mousePosition;
	}
	
	public override void OnMemoPointerUp ()
	{
		isMousePressed = false;
		if (_removedLines.Count >= 1) {
			_notifier.NotifyChanged ();
		}
	}

	public override void OnMemoPointerEnter (GameObject addInfo)
	{
		if (isMousePressed) {
			// The stroke is recorded before it is removed, so the command can restore it later.
			_removedLines.Add(addInfo.GetComponent<UILineRenderer>());
			drawManager.RemoveLine (addInfo.GetComponent<UILineRenderer> ());
		}
	}
	#endregion
	
	#region Retrieving Functions
	
	public override Memo.MemoType GetMemoType ()
	{
		return Memo.MemoType.Erase;
	}
	#endregion
}
