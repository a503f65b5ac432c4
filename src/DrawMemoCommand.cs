/*
 * Provides undo and redo for one drawn stroke. Do adds the stroke back and shows it, and Undo
 * removes and hides it; the stroke object stays alive, so both can be repeated.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class DrawMemoCommand : MemoCommand
{
	private UILineRenderer _line;
	private DrawManager _drawManager;
	public DrawMemoCommand(UILineRenderer line, DrawManager drawManager){
		_line = line;
		_drawManager = drawManager;
	}
	#region MemoCommand implemented Functions
	public void Do(){
		_drawManager.AddLine (_line);
	}
	public void Undo(){
		_drawManager.RemoveLine (_line);
	}
	public bool Undoable(){
		return true;
	}
	#endregion 
}
