/*
 * Provides the drawing mode for Memo. Pointer down starts a stroke through DrawManager, and each
 * MemoUpdate while pressed appends the mouse position. Pointer up destroys a stroke with fewer
 * than two points; otherwise it keeps the stroke as the most recent one and notifies the parent
 * Memo. GetRecentCommand wraps that stroke in a DrawMemoCommand.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;

public class DrawMemo : Memoable {
	private UILineRenderer line;
    private UILineRenderer recentDrawLine;
    private bool isMousePressed;

	private List<Vector2> pointsList;
	private Vector3 mousePos;
	
	private Memo _memo;
	
	public DrawManager drawManager;

	private SMSubject _notifier = new SMSubject();


	#region MonoBehaviour implemented Functions
	void Start(){
		_memo = GetComponentInParent<Memo> ();
		_notifier.Attach (_memo);
	}
	#endregion

	#region Memoable implmented Functions
	public override MemoCommand GetRecentCommand ()
	{
        // Builds a new command on each call, around whichever stroke was kept last.
        return new DrawMemoCommand(recentDrawLine, drawManager);
	}

	public override void MemoUpdate ()
	{		
		if (isMousePressed && line) {
			mousePos = Input.mousePosition;           
			// z is zeroed and the point is passed on as a Vector2.
			mousePos.z = 0;
			drawManager.AddPoint (line, mousePos);
        }
	}

	public override void OnMemoPointerDown ()
	{		
		line = drawManager.CreateLine();
        isMousePressed = true;
    }

	public override void OnMemoPointerUp ()
	{
        // A tap without movement leaves the one-element array from CreateLine, so that stroke is
        // discarded.
        if (line.Points == null || line.Points.Length < 2)
        {
            Destroy(line.gameObject);
        }
        else
        {
            recentDrawLine = line;
            _notifier.NotifyChanged();
        }
        line = null;
        isMousePressed = false;
    }
	public override void Clear(){
		drawManager.Clear ();
	}
	#endregion

	
	#region Retrieving Functions
	public override Memo.MemoType GetMemoType ()
	{
		return Memo.MemoType.Draw;
	}
	#endregion
}
