/*
 * Highlights one main-bar button to match the active scene, and switches scenes when a bar button
 * is clicked. Start first hides every button's highlight, then shows the highlight of the button
 * mapped to the scene name. Scenes not listed leave every button plain.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIPanelMainBar : MonoBehaviour
{
	public Button	[] _button;
	public Texture	[] _sprOn;

    // Use this for initialization
    void Start ()
	{
		Initialize();
	}

	void OnEnable()
	{
	}

	void Initialize()
	{
		for(int i = 0 ;i < _button.Length ;i++)
			DeactiveButton(i);

		Scene scene = SceneManager.GetActiveScene();

		if(scene.name == "Simulation")
		{
			ActiveButton(2);
		}
		else if(scene.name == "Login" || scene.name == "Join" || scene.name == "UserPage")
		{
			ActiveButton(4);
		}
		else if(scene.name == "SmartSimulation")
		{
			ActiveButton(3);
		}
	}

	void ActiveButton(int i_index)
	{
		if(i_index < 0 || i_index >= _button.Length)
			return;

		// The highlight is the second RawImage found, inactive ones included. It takes the _sprOn
		// texture at the same index as the button. A button whose search finds exactly one
		// RawImage is left alone.
		RawImage	[] rawImages = _button[i_index].GetComponentsInChildren<RawImage>(true);

		if(rawImages.Length == 1)
			return;

		RawImage	rawImage = rawImages[1];
		rawImage.gameObject.SetActive(true);
		rawImage.texture = _sprOn[i_index];
	}

	void DeactiveButton(int i_index)
	{
		if(i_index < 0 || i_index >= _button.Length)
			return;

		RawImage	[] rawImages = _button[i_index].GetComponentsInChildren<RawImage>(true);

		if(rawImages.Length == 1)
			return;

		rawImages[1].gameObject.SetActive(false);
	}

	public void OnClickSceneButton(string scene)
	{
		SceneChanger	changer = SceneChanger.Instance();
		// Enum.Parse throws when the string is not a SCENE member name. Clicking the scene already
		// shown does nothing.
		SceneChanger.SCENE	targetScene = (SceneChanger.SCENE)System.Enum.Parse(typeof(SceneChanger.SCENE), scene);
		if(SceneChanger._curScene != targetScene)
			changer.ChangeScene(targetScene);
	}
}
