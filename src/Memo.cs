/*
 * Acts as the central memo controller. It holds the active Memoable mode, passes pointer events
 * and per-frame updates to it, and keeps a StackHistory for undo and redo. Modes attach Memo to
 * their notifiers, and CheckState pulls the active mode's most recent command into the history.
 * Per-frame updates run only while the memo is on and at most one touch is down. Turning the memo
 * on or off also sets whether the touch area's image catches raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Memo : MonoBehaviour, SMObserver {

	public enum MemoType {Draw ,Erase, Text};

	public Memoable _startMemoType;
	public MemoToggleControl _memoToggleControl;

	private Memoable _currentMemoType;
	private History _commandHistory;
    
    public GameObject Memopanel, TouchArea;
	private bool _isMemoOn = false;

	#region MonoBehaviour implemented Functions
	void Start(){
		_commandHistory = new StackHistory ();
		ChangeMemoType (_startMemoType);
	}

	void Update(){
		// A touch count of zero still lets mouse input through; two or more touches skip the
		// update.
		if (Input.touchCount <= 1 && _isMemoOn) {
			_currentMemoType.MemoUpdate ();
		}
	}
	#endregion 


	#region User interaction Functions
	public void ChangeMemoType(Memoable _value){
		// The old mode is disabled before the new one is enabled; on the first call from Start
		// there is no old mode.
		if (_currentMemoType != null) {
			_currentMemoType.OnMemoDisable ();
		}
		_currentMemoType = _value;
		_currentMemoType.OnMemoEnable();
	}

	public void OnPointerDown(){
		_currentMemoType.OnMemoPointerDown ();
	}
	public void OnPointerUp(){
		_currentMemoType.OnMemoPointerUp ();
	}
	public void OnPointerEnter(GameObject addInfo){
		_currentMemoType.OnMemoPointerEnter (addInfo);
	}

	public void CheckState(){
		// StackHistory drops commands that report themselves not undoable, such as
		// NoneMemoCommand, and clears redo for any other.
		_commandHistory.Add (_currentMemoType.GetRecentCommand ());
	}

	public void OnClickUndo(){
		_commandHistory.Undo ();
	}
	public void OnClickRedo(){
		_commandHistory.Redo ();
	}

	public bool Undoable(){return _commandHistory.Undoable ();}
	public bool Redoable(){return _commandHistory.Redoable ();}
	#endregion


	#region Computing Logics

	public MemoType GetCurrentMemoType(){
		return _currentMemoType.GetMemoType ();
	}

	public bool IsMemoOn{
		get{return _isMemoOn;}
	}
	#endregion

	public void ToggleMemo(){
		MemoOnOff (!_isMemoOn);
	}
	public void MemoOnOff(bool onoff){
		this._isMemoOn = onoff;
		TouchArea.GetComponent<Image> ().raycastTarget = onoff;
		_memoToggleControl.MemoOnOff (onoff);
	}

	public bool IsDirty{
		// The memo counts as dirty only while something can be undone, so undoing every step makes
		// it read clean.
		get {return Undoable ();}
	}

	public void ClearMemo(){
		// Goes back to the start mode through ChangeMemoType, so the active mode is disabled first.
		ChangeMemoType (_startMemoType);
		_commandHistory.Clear ();
		_memoToggleControl.Clear ();
		MemoOnOff (false);
	}
}
