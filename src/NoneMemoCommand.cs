/*
 * Provides a command that does nothing and reports that it cannot be undone, so StackHistory never
 * stores it.
 */
using UnityEngine;

public class NoneMemoCommand : MemoCommand {

	public NoneMemoCommand(){
	}
	#region MemoCommand implemented Functions
	public void Do(){

	}
	public void Undo(){

	}
	public bool Undoable(){
		return false;
	}
	#endregion 
}
