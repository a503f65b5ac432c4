using UnityEngine;

/// <summary>
/// A screen's tutorial overlay. It is shown the first time the screen is used; a PlayerPrefs key
/// named after this object remembers that across runs.
/// </summary>
public class UITutorial : MonoBehaviour
{
	public void ActiveTutorialOnFirstAttempt()
	{
		string key = "Tutorial_" + gameObject.name;

		if (PlayerPrefs.GetInt(key, 0) == 0)
		{
			PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.Save();
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
