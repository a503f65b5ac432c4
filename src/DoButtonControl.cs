/*
 * Keeps the undo and redo buttons' interactable state in step with the main memo by polling it
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoButtonControl : MonoBehaviour {

    private Memo _memo;

    public Button undo;
    public Button redo;

	// Use this for initialization
	void Start () {
        // Needs a MemoToggleControl on the same object; the memo is fetched once, so a later
        // replacement is not seen here.
        _memo = GetComponent<MemoToggleControl>().GetMainMemo();
	}
	
	// Update is called once per frame
	void Update () {
        if( _memo.Undoable() )
            TurnOn( undo );
        else
            TurnOff( undo );

        if( _memo.Redoable() )
            TurnOn( redo );
        else
            TurnOff( redo );
	}

    void TurnOff(Button b)
    {
        b.interactable = false;
    }

    void TurnOn(Button b)
    {
        b.interactable = true;
    }
}
