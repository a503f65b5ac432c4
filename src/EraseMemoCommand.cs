/*
 * Provides undo and redo for one erase stroke. Do removes the strokes again and Undo restores
 * them.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;

class EraseMemoCommand : MemoCommand {
	private List<UILineRenderer> _removedLines;
	private DrawManager _drawManager;
	public EraseMemoCommand(List<UILineRenderer> lines,DrawManager dm){
		// The command keeps its own copy of the list, so the next press in EraseMemo, which clears
		// that list, leaves it unchanged.
		_removedLines = new List<UILineRenderer> (lines);
		_drawManager = dm;
	}
	#region MemoCommand implemented Functions
	public void Do(){
		foreach (UILineRenderer ul in _removedLines) {
			_drawManager.RemoveLine (ul);
		}
	}
	public void Undo(){
		foreach (UILineRenderer ul in _removedLines) {
			_drawManager.AddLine (ul);
		}
	}
	public bool Undoable(){
		return true;
	}
	#endregion 
}
