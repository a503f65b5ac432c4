using UnityEngine;

/// <summary>
/// Holds an id for a tag; the click handler does nothing.
/// </summary>
public class UITagButton : MonoBehaviour 
{

	public int i_id;
	// Use this for initialization
	void Start () {
	
	}

	public void OnClickTag()
	{
	}


	// Update is called once per frame
	void Update () 
	{
	}
}
