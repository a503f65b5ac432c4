/*
 * Binds a Toggle to a setting keyed by this GameObject's name. Start loads the stored value, and
 * ToggleValue writes the toggle state back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetting : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		if(GetComponent<Toggle>() != null)
			GetComponent<Toggle>().isOn = DataManager.Instance().getSettingValue(name);
	}

	public void ToggleValue()
	{
		DataManager.Instance().setSettingValue(name, GetComponent<Toggle>().isOn);
	}
}
