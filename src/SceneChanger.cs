/*
 * Keeps a single scene navigator alive across scene loads and moves between named Unity scenes.
 * ChangeScene pushes the current scene onto a back stack when moving forward, then loads the
 * target by name. ChangeSceneToBack and ChangeSceneToBack3 pop that stack and call ChangeScene
 * without pushing. Leaving SmartSimulation asks for confirmation first, and the Android Escape key
 * acts as back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Title, Simulation, Camera, Gallery.
/// </summary>
public class SceneChanger : MonoBehaviour
{
	/// <summary>
	/// Instance casts the active scene's build index to this enum, so build index 0 maps to
	/// LOADING, 1 to TITLE, and so on.
	/// </summary>
	public enum SCENE
	{
		NONE = -1,
		LOADING,
		TITLE,
		SIMULATION,
		CAMERA,
		VIEWER,
		REPEATVIEWER,
		STRETCH,
		EDITOR,
		GALLERY,
		LOGIN,
		JOIN,
		FINDINFO,
		USERPAGE,
		COLOREDITOR,
		PATTERNVIEW,
		SMARTCAMERA,
		SMARTSIMULATION,
		FLAT,
		CLIP,
		CHOOSESERVER
	}

	private static SceneChanger _instance = null;
	public static SCENE _curScene = SCENE.NONE;
	private static SCENE _prevScene = SCENE.NONE;
	public string _exString;

	/// <summary>
	/// When false, both back methods return without doing anything. ChangeScene itself is not
	/// blocked.
	/// </summary>
	private bool isEnableChangeSceneToBack = true;

	/// <summary>
	/// Mirrors the stack size after each ChangeScene, counted after any push.
	/// </summary>
	public int _prevCount = 0;
	public Stack<SCENE> _stackPrevScene = new Stack<SCENE>();

	/// <summary>
	/// Set only while a confirmed exit from SmartSimulation re-enters ChangeScene, so the
	/// confirmation is skipped that one time.
	/// </summary>
	private bool enableBackingFromSmartSimulation = false;

	/// <summary>
	/// On the first call, creates the instance from the SceneManager prefab in Resources, keeps it
	/// across loads, and takes the current scene from the active scene.
	/// </summary>
	public static SceneChanger Instance()
	{
		if (_instance == null)
		{
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/SceneManager"));
			_instance = go.GetComponent<SceneChanger>();
			DontDestroyOnLoad(go);
			_curScene = (SCENE)UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
		}

		return _instance;
	}

	public void ChangeScene(SCENE i_nextScene, bool i_isNext = true)
	{
		if (i_nextScene == SCENE.NONE)
			return;

		// Confirming sets the flag, reruns the same call so it passes this check, then clears the
		// flag. Cancelling a forward move just drops it.
		if (_curScene == SCENE.SMARTSIMULATION && enableBackingFromSmartSimulation == false) {
			MessageBox.Instance.Show ("스마트 시뮬레이션을 종료하시겠습니까?\n 작업하신 정보가 유지되지 않습니다.", null, () => {
				enableBackingFromSmartSimulation = true;
				ChangeScene (i_nextScene, i_isNext);
				enableBackingFromSmartSimulation = false;
			}, () => {
				enableBackingFromSmartSimulation = false;
				// Going back popped the entry already; cancelling puts it back.
				if (!i_isNext)
					_stackPrevScene.Push (i_nextScene);
			});
			return;
		}

		if (i_isNext)
			_stackPrevScene.Push(_curScene);

		_prevCount = _stackPrevScene.Count;

		_prevScene = _curScene;
		_curScene = i_nextScene;

		DataManager.Instance().EndScene();

		// 로그인 후 로그인 씬으로 가려는 경우 유저 페이지로
		if (DataManager.Instance().SessionCookieIsSet && i_nextScene == SCENE.LOGIN)
		{
			i_nextScene = SCENE.USERPAGE;
		}

		// UISimulation.control is switched off at the end of the frame when leaving Simulation,
		// and switched on when entering it. The coroutine runs on this persistent object.
		if (_prevScene == SCENE.SIMULATION) {
			if (UISimulation.control != null) {
				StartCoroutine (UISimulationSetActiveFalse ());
			}
		}
		
		switch (i_nextScene)
		{
		case SCENE.TITLE:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
			break;
		case SCENE.SIMULATION:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Simulation");
			if(UISimulation.control != null)
			{
				UISimulation.control.gameObject.SetActive(true);
			}
			break;
		case SCENE.CAMERA:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Camera");
			break;
		case SCENE.VIEWER:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Viewer");
			break;
		case SCENE.REPEATVIEWER:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
			break;
		case SCENE.STRETCH:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Stretch");
			break;
		case SCENE.EDITOR:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Editor");
			break;
		case SCENE.GALLERY:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Gallery");
			break;
		case SCENE.LOGIN:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
			break;
		case SCENE.JOIN:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Join");
			break;
		case SCENE.FINDINFO:
			UnityEngine.SceneManagement.SceneManager.LoadScene("FindInfo");
			break;
		case SCENE.USERPAGE:
			UnityEngine.SceneManagement.SceneManager.LoadScene("UserPage");
			break;
		case SCENE.COLOREDITOR:
			UnityEngine.SceneManagement.SceneManager.LoadScene("ColorEditor");
			break;
		case SCENE.PATTERNVIEW:
			UnityEngine.SceneManagement.SceneManager.LoadScene("PatternView");
			break;
		case SCENE.SMARTCAMERA:
			UnityEngine.SceneManagement.SceneManager.LoadScene("SmartCamera");
			break;
		case SCENE.SMARTSIMULATION:
			UnityEngine.SceneManagement.SceneManager.LoadScene("SmartSimulation");
			break;
		case SCENE.FLAT:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Flat");
			break;
		case SCENE.CLIP:
			UnityEngine.SceneManagement.SceneManager.LoadScene("Clip");
			break;
		case SCENE.CHOOSESERVER:
			UnityEngine.SceneManagement.SceneManager.LoadScene("ChooseServer");
			break;
		default:
			Debug.Assert(false, "worng scene name");
			break;
		}
	}

	IEnumerator UISimulationSetActiveFalse()
	{
		yield return new WaitForEndOfFrame();
		Debug.Log ("UISimulation Active False");
		UISimulation.control.gameObject.SetActive(false);
		yield break;
	}

	public SCENE GetPrevScene()
	{
		return _prevScene;
	}

	public void DisableChageSceneToBack()
	{
		isEnableChangeSceneToBack = false;
	}

	public void EnableChangeSceneToBack()
	{
		isEnableChangeSceneToBack = true;
	}

	/// <summary>
	/// Pops the latest entry and goes there, skipping CAMERA or GALLERY when another entry lies
	/// below it. For example, a stack of TITLE, EDITOR, GALLERY (top last) goes to EDITOR and
	/// leaves TITLE. An empty stack does nothing.
	/// </summary>
	public void ChangeSceneToBack()
	{
		if (isEnableChangeSceneToBack == false)
			return;
		
		if (_stackPrevScene.Count > 0)
		{
			SCENE i_nextScene = _stackPrevScene.Pop();

			if (_stackPrevScene.Count > 0)
			{
				if (i_nextScene == SCENE.CAMERA || i_nextScene == SCENE.GALLERY)
					i_nextScene = _stackPrevScene.Pop();
			}

			ChangeScene(i_nextScene, false);
			return;
		}
	}

	/// <summary>
	/// Goes back three entries; with fewer than three on the stack (Join was left by its back
	/// button) it goes back one, as ChangeSceneToBack does.
	/// </summary>
	public void ChangeSceneToBack3()
	{
		if (isEnableChangeSceneToBack == false)
			return;

		// For example, with A, B, C, D on the stack (top first), A and B are dropped, C is loaded
		// and D remains.
		if (_stackPrevScene.Count > 2)
		{
			_stackPrevScene.Pop();
			_stackPrevScene.Pop();
			SCENE i_nextScene = _stackPrevScene.Pop();

			ChangeScene(i_nextScene, false);
			return;
		}
		ChangeSceneToBack();
	} 

	/// <summary>
	/// Escape counts as the back action only on Android, and is checked when the key is released.
	/// </summary>
	void Update()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				ChangeSceneToBack();
			}
		}
	}
}
