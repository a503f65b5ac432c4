/*
 * Switches to the scene whose SCENE enum name a button passes, and does nothing when that scene is
 * already current.
 */
using UnityEngine;

public class UIPopupMenu : MonoBehaviour
{
	public void OnClickSceneButton(string scene)
	{
		SceneChanger	changer = SceneChanger.Instance();
		SceneChanger.SCENE	targetScene = (SceneChanger.SCENE)System.Enum.Parse(typeof(SceneChanger.SCENE), scene);
		if(SceneChanger._curScene != targetScene)
			changer.ChangeScene(targetScene);
	}
}
