/*
 * Creates and tracks the UILineRenderer strokes parented under this object. Each stroke gets a
 * trigger EdgeCollider2D tagged "LINE" whose points mirror the stroke's points. One shared point
 * buffer holds the stroke being drawn, and CreateLine resets it, so only one stroke is built at a
 * time. AddLine and RemoveLine show or hide a stroke and add it to or drop it from the list
 * without destroying it, while Clear destroys every stroke.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;

public class DrawManager : MonoBehaviour {
	public RectTransform imageContent;	
	private List<UILineRenderer> _lines = new List<UILineRenderer>();

	public List<UILineRenderer> Lines{
		get{ return _lines;}
		set{ _lines = value;}
	}

	private List<Vector2> _pointsList = new List<Vector2>();

	public float lineThickness = 3f;

	public UILineRenderer CreateLine(){
		UILineRenderer line = new GameObject ("Line").AddComponent(typeof(UILineRenderer)) as UILineRenderer;
		line.rectTransform.sizeDelta = Vector2.zero;
		// The stroke thickness follows imageContent's horizontal scale.
		line.LineThickness = lineThickness*imageContent.localScale.x;
		line.transform.SetParent(this.gameObject.transform);
		line.color = new Color (0, 0, 0, 255);
		line.Points = new Vector2[1];
        EdgeCollider2D ec = line.gameObject.AddComponent<EdgeCollider2D>();
        ec.isTrigger = true;
        ec.tag = "LINE";        
        _lines.Add(line);
		_pointsList.Clear();

		return line;
    }

	public void AddPoint(UILineRenderer targetLine, Vector2 point){
		// A point equal to the previous one is ignored.
		if (_pointsList.Count >= 1 && _pointsList [_pointsList.Count - 1] == point) {
			return;
		}

		_pointsList.Add(point);
		// Points are assigned only once there are two, so until then the stroke keeps the
		// one-element array set in CreateLine.
		if (_pointsList.Count > 1) {
			// The collider and the renderer get the same array, so the eraser hits exactly what is
			// drawn.
			targetLine.GetComponent<EdgeCollider2D>().points = targetLine.Points = _pointsList.ToArray ();
		}
	}

	internal void Clear(){
		_pointsList.Clear ();
		foreach (UILineRenderer lr in _lines) {
			if (lr != null) {
				Destroy (lr.gameObject);
			}
		}
		_lines.Clear ();
	}

	public void AddLine(UILineRenderer line){
		if (!Lines.Contains (line)) {
			Lines.Add (line);
		}
		line.gameObject.SetActive (true);
	}
	public void RemoveLine(UILineRenderer line){
		bool found = Lines.Remove (line);
		if (found) {
			line.gameObject.SetActive (false);
		}
	}
}
