/*
 * Passes each 2D trigger entry on the eraser's collider to the parent Memo when the other collider
 * is tagged "LINE". Memo then routes it to the active mode.
 */
using UnityEngine;

class EraserColliderControl : MonoBehaviour {

	Memo _memo;
	#region MonoBehaviour Functions
	void Start(){
		_memo = GetComponentInParent<Memo> ();
	}
	#endregion 

	#region Collider Functions
	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag == "LINE")
		{
			_memo.OnPointerEnter (collision.gameObject);
		}
	}
	#endregion
}
