using UnityEngine;

/// <summary>
/// Each frame, copies the target's position onto this object while a target is set.
/// </summary>
public class UICursor : MonoBehaviour
{
	public	Transform	_targetTrans;
	
	// Use this for initialization
	void Start ()
	{
	}

	public void SetTarget(Transform i_trTarget)
	{
		_targetTrans = i_trTarget;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_targetTrans != null)
			transform.position = _targetTrans.position;	
	}
}
