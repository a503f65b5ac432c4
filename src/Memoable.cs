/*
 * Serves as the base for memo modes. Each mode must supply its latest command and its MemoType.
 * The pointer, update, enable, disable and clear hooks do nothing by default, so a mode overrides
 * only the ones it uses.
 */
using UnityEngine;

public abstract class Memoable : MonoBehaviour {
	#region Memoable Functions
	public abstract MemoCommand GetRecentCommand ();
	#endregion

	#region Memo Functions
	public abstract Memo.MemoType GetMemoType ();
	#endregion

	#region event function
	public virtual void MemoUpdate(){}
	public virtual void OnMemoPointerDown(){}
	public virtual void OnMemoPointerUp(){}
	public virtual void OnMemoDisable(){}
	public virtual void OnMemoEnable(){}
	public virtual void OnMemoPointerEnter(GameObject addInfo){}
	public virtual void Clear(){}
	#endregion

}
