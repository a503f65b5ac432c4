/*
 * Keeps undo and redo history in two stacks. Undo calls the top command's Undo and moves it to the
 * undone stack; Redo calls Do and moves it back. Adding an undoable command clears the redo stack.
 * For example, after adding A and B, an undo leaves done [A] and undone [B], and adding C leaves
 * done [A, C] with undone empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class StackHistory : History {
	
	Stack<MemoCommand> _somethingsDid;
	Stack<MemoCommand> _somethingsUndo;

	public StackHistory(){
		_somethingsDid = new Stack<MemoCommand> ();
		_somethingsUndo = new Stack<MemoCommand> ();
	}



	#region History implemented Functions
	/// <summary>
	/// Add never calls Do, because commands arrive already applied.
	/// </summary>
	public void Add(MemoCommand did){
		if (did.Undoable ()) {
			_somethingsDid.Push (did);
			if (_somethingsUndo.Count >= 1) {
				_somethingsUndo.Clear ();
			}
		}
	}

	public void Redo(){
		if (_somethingsUndo.Count > 0) {
			MemoCommand redo = _somethingsUndo.Pop ();
			redo.Do ();
			_somethingsDid.Push (redo);
		}
	}

	public void Clear(){
		_somethingsDid.Clear ();
		_somethingsUndo.Clear ();
	}

	public bool Redoable(){
		return (_somethingsUndo.Count > 0);
	}

	public void Undo(){
		if (_somethingsDid.Count > 0) {
			MemoCommand undo = _somethingsDid.Pop ();
			undo.Undo ();
			_somethingsUndo.Push (undo);
		}
	}

	public bool Undoable(){
		return (_somethingsDid.Count > 0);
	}
	#endregion 
}
