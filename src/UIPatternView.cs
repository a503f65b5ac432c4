using UnityEngine;
using OpenCVForUnity;

/// <summary>
/// Pattern preview screen; only the back button has behaviour.
/// </summary>
public class UIPatternView : MonoBehaviour
{
	public	GameObject	_imagePatternObj;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void OnClickBack()
	{
		SceneChanger.Instance().ChangeSceneToBack();
	}
}
