/*
 * Holds a value snapshot of a text box: its world position, size, text, and whether it should be
 * active. The constructor reads these from a DraggableInputField, and SettingTextMemoBox writes
 * them back, including showing or hiding the box. Equals compares all four fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public struct TextMemoBoxCommandInfo {
	private Vector3 _memoBoxPosition;
	private Vector2 _memoBoxSize;

	private string _memoBoxContent;

	private bool _active;

	public TextMemoBoxCommandInfo(DraggableInputField textMemoBox){
		_memoBoxPosition = textMemoBox.transform.position;
		_memoBoxSize = textMemoBox.GetComponent<RectTransform> ().sizeDelta;
		_memoBoxContent = textMemoBox.GetComponent<InputField> ().text;
		// The box is treated as active only when its text is non-empty.
		_active = _memoBoxContent != string.Empty;
	}

	public void SettingTextMemoBox(DraggableInputField textMemoBox){
		textMemoBox.transform.position = _memoBoxPosition;
		textMemoBox.GetComponent<RectTransform> ().sizeDelta = _memoBoxSize;
		textMemoBox.GetComponent<InputField> ().text = _memoBoxContent;
		// Restoring an empty snapshot hides the box.
		textMemoBox.gameObject.SetActive (_active);
	}

	public override bool Equals(object other) {
		try{
			// An argument of another type fails this cast, and the caught exception makes Equals
			// return false.
			TextMemoBoxCommandInfo otherCast = (TextMemoBoxCommandInfo)other;
			return this._memoBoxPosition == otherCast._memoBoxPosition &&
				this._memoBoxSize == otherCast._memoBoxSize &&
				this._memoBoxContent == otherCast._memoBoxContent &&
				this._active == otherCast._active;
		}catch(InvalidCastException){
		}
		return false;
	}

	public override string ToString ()
	{
		return String.Format ("Position : {0}\nSize : {1}\nContent : {2}\nActive : {3}", _memoBoxPosition, _memoBoxSize, _memoBoxContent, _active);
	}

	public override int GetHashCode ()
	{
		return base.GetHashCode ();
	}
}
