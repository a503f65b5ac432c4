/*
 * Implements a memo text box that can be dragged and resized. Pointer down takes a snapshot of the
 * box's position, size and text. A drag then either moves the box or, if the press began near its
 * right edge, changes its width. Pointer up, or the end of editing, takes a second snapshot and
 * records a TextMemoCommand that holds both snapshots. The box's height is recomputed from its
 * rendered line count whenever the text or width changes. Update watches for focus coming back and
 * retakes the first snapshot then, and new commands are announced to the parent Memo through a
 * notifier attached in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[Serializable]
public class DraggableInputField : MonoBehaviour, IDragHandler,IPointerUpHandler,IPointerDownHandler{
	private InputField _memoBox;
	private Text _memoBoxText;
	private TextGenerator tg;
	private RectTransform rt;

	/// <summary>
	/// prev is the state before an edit or drag and post the state after it; each recorded command
	/// holds both.
	/// </summary>
	private TextMemoBoxCommandInfo prev, post;
	private MemoCommand _recentCommand;

	private SMSubject _notifier = new SMSubject();
	private SMObserver _observer;
	private Memo memo;

	private bool wasFocused = true;
	/// <summary>
	/// Update skips its first run, so focus tracking starts one frame after Start, which has
	/// already taken the first snapshot.
	/// </summary>
	private bool isFristUpdate = true;
	private bool startOnRightOver = false;

	private const int MIN_WIDTH = 120;
	private const int MAX_WIDTH = 600;
	/// <summary>
	/// The right-edge grab zone is SENSITIVITY * 2, so 60 units wide.
	/// </summary>
	private const int SENSITIVITY = 30;

	#region MonoBehaviour implemented Functions
	// Use this for initialization
	void Start () {
		memo = GetComponentInParent<Memo> ();
		_observer = memo;

		_memoBox = GetComponent<InputField>();
		_memoBoxText = _memoBox.GetComponentInChildren<Text>();
		tg = _memoBoxText.cachedTextGenerator;
		rt = _memoBox.GetComponent<RectTransform> ();

		_memoBox.onValueChanged.AddListener(delegate { OnMemoBoxValueChanged (); });
		_memoBox.onEndEdit.AddListener(delegate { OnMemoBoxEndEdit (); });

		// Takes the first snapshot and sizes the height for the starting text before the field is
		// focused.
		OnFocused ();
		OnMemoBoxValueChanged ();

		_memoBox.Select ();
		_memoBox.ActivateInputField ();

		_notifier.Attach (_observer);
		// Starting with a NoneMemoCommand gives SetRecentCommand's Equals call a non-null target
		// on the first recorded command.
		_recentCommand = new NoneMemoCommand ();
	}
	#endregion 

	#region Pointer Handler Functions
	public void OnPointerDown (PointerEventData eventData){
		GetComponentInParent<TextMemo> ().RequestKeyboardSetting (eventData.position.y);
		// Snapshot of the box before this press; pointer up pairs it with the state afterwards.
		prev = new TextMemoBoxCommandInfo (this);

		if (IsRightOver(eventData.position)) {
			startOnRightOver = true;
		}
	}

	public void OnDrag(PointerEventData eventData){
		// An empty box keeps its input field active while it is dragged.
		if (_memoBoxText.text.Length > 0) {
			_memoBox.DeactivateInputField ();
		}

		if (startOnRightOver) { // 인풋 필드의 크기를 조절하는 로직
			// For example, width 580 dragged 40 to the right gives 620, which is clamped to 600.
			float width = Mathf.Clamp (rt.sizeDelta.x+ (eventData.delta.x),MIN_WIDTH,MAX_WIDTH);
			rt.sizeDelta = new Vector2 (width, rt.sizeDelta.y);
			// Re-runs the height calculation after the width change.
			OnMemoBoxValueChanged ();
		} else { // 기본 드래그 로직
			_memoBox.gameObject.transform.Translate (eventData.delta);
		}
	}

	public void OnPointerUp (PointerEventData eventData){
		if (startOnRightOver) {
			startOnRightOver = false;
		}

		// A box left empty records no command.
		if (_memoBox.text == string.Empty) {
			return;
		} else {
			// The drag ended editing, so the box must count as focused for its command to be recorded.
			WasFocused = true;
			post = new TextMemoBoxCommandInfo (this);
			SetRecentCommand (new TextMemoCommand (this, prev,post));
		}
	}

	#region Support Functions
	private bool IsRightOver(Vector2 pointerPosition){
		// For example, a 200 by 100 box counts as grabbed at its right edge when the local x is
		// from 140 to 200 and the local y is from 0 to 100.
		Vector2 localInputFieldPosition = pointerPosition - new Vector2 (rt.position.x, rt.position.y);
		if (localInputFieldPosition.y < 0 || localInputFieldPosition.y > rt.sizeDelta.y) {
			return false;
		}
		if (rt.sizeDelta.x - SENSITIVITY * 2 <= localInputFieldPosition.x && localInputFieldPosition.x <= rt.sizeDelta.x) {
			return true;
		}
		return false;
	}
	#endregion
	#endregion

	#region  InputField Control	
	public bool isFocused{
		get{return _memoBox.isFocused;}
	}
	public bool WasFocused{
		get{return wasFocused;}private set{wasFocused=value;}
	}

	public void SetFontSize(int newSize){
		_memoBoxText.fontSize = newSize;
	}

	public void OnMemoBoxValueChanged(){
		int lineCount = tg.lines.Count;

		// For example, 2 lines with lineSpacing 1 and fontSize 20 give (2 + 3) * (4 + 20) = 120.
		rt.sizeDelta = new Vector2 (rt.sizeDelta.x, ((lineCount+3) * ( 4f * _memoBoxText.lineSpacing+ (_memoBoxText.fontSize))));
	}

	public void OnMemoBoxEndEdit(){
		WasFocused = true;
		if (_memoBox.text == string.Empty) {
			// The box is deactivated by a coroutine at the end of the frame rather than right
			// here.
			StartCoroutine (DisableGameObjectOneFrameLater ());
		} else {
			post = new TextMemoBoxCommandInfo (this);
			SetRecentCommand (new TextMemoCommand (this, prev,post));
		}
	}

	IEnumerator DisableGameObjectOneFrameLater(){
		yield return new WaitForEndOfFrame ();

		// Clearing WasFocused means that when the box is reactivated and focused, Update takes a
		// fresh first snapshot.
		WasFocused = false;
		gameObject.SetActive (false);
	}
	#endregion

	#region Retrieving Functions
	public void OnFocused(){
		prev = new TextMemoBoxCommandInfo (this);
	}
	#endregion

	#region Saving & Loading Functions
	public void SettingInfo(TextMemoBoxCommandInfo info){
		info.SettingTextMemoBox (this);
	}
	#endregion


	#region Memo connecting Functions
	void Update(){
		if (isFristUpdate) {
			isFristUpdate= false;
		}else{
			// A change from unfocused to focused starts a new edit, so the first snapshot is
			// retaken.
			if (!WasFocused && _memoBox.isFocused) {
				OnFocused ();
			}
			WasFocused = _memoBox.isFocused;
		}
	}

	private void SetRecentCommand(TextMemoCommand tmc){
		// A command equal to the current one, as judged by the current one's Equals, is neither
		// stored nor announced.
		if (_recentCommand.Equals (tmc))
			return;
		else {
			_recentCommand = tmc;
			_notifier.NotifyChanged ();
		}
	}
	public MemoCommand GetRecentCommand(){
		return _recentCommand;
	}
	#endregion
}
