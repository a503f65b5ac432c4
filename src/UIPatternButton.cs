using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Forwards its click to the receiver as OnClickPattern with this button's index.
/// </summary>
public class UIPatternButton : MonoBehaviour
{
	public int _index = 0;
	public GameObject _objOnClickReceiver;

	// Use this for initialization
	void Start()
	{

	}

	public void OnClickItem()
	{
		_objOnClickReceiver.SendMessage("OnClickPattern", _index, SendMessageOptions.DontRequireReceiver);
	}

	// Update is called once per frame
	void Update()
	{

	}
}
