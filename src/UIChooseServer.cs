/*
 * Chooses which server the app talks to: either the default MainURL or one looked up by a code the
 * user types. A code lookup is requested through DataManager. MessageReceiver then handles message
 * 1100 by reading DataManager's serverInfo and setting BaseURL, the server name and the code.
 * After that it either confirms and returns to the previous scene or, when isLoadingScene is set,
 * logs in with the saved credentials through the UILogin on the same object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIChooseServer : MonoBehaviour 
{
	public InputField serverCode;

	public bool isLoadingScene = false;

	void Start () 
	{
		DataManager.Instance().SignupToWWWHelper();
	}

	public void OnClickChooseServer()
	{
		OnClickChooseServer (serverCode.text);
	}
	public void OnClickChooseServer(string code)
	{
		Debug.Log (code);
		// An empty code sends no request and shows no message.
		if (code != "") {
			DataManager.Instance ().RequestGetServerInfoByCode (code);
		} else {
			return;
		}
	}
	public void OnClickChooseDefaultServer()
	{
		DataManager.BaseURL = DataManager.MainURL;

		DataManager.Instance ().BaseServerName = "기본서버";
		DataManager.Instance ().CurrentServerCode = "";
		UISimulation.ClearSimulation ();

		MessageBox.Instance.Show("기본 서버 접속 성공!", () => {
			InitPlayerPrefs();
			SceneChanger.Instance().ChangeSceneToBack();
		} );
	}

	public void MessageReceiver(int msg)
	{
		if(msg != 1100) 
		{
			return;
		}

		foreach( KeyValuePair<string, object> kvp in DataManager.Instance().serverInfo) 
		{
			Debug.Log (kvp.Key + " : " +kvp.Value);
		}

		if(bool.Parse(DataManager.Instance().serverInfo["success"].ToString()))
		{
			string serverName = DataManager.Instance().serverInfo["serverName"].ToString();
			DataManager.BaseURL = "http://" + DataManager.Instance().serverInfo["domainName"].ToString();
			DataManager.Instance().BaseServerName = serverName;
			DataManager.Instance().CurrentServerCode = DataManager.Instance().serverInfo["authenticationCode"].ToString();

			if (!isLoadingScene) {
				UISimulation.ClearSimulation ();

				MessageBox.Instance.Show (serverName + "서버 접속 성공!", () =>  {
					InitPlayerPrefs ();
					SceneChanger.Instance ().ChangeSceneToBack ();
				}
				);
			} else {
				// On the loading scene the saved credentials are reused silently; with no saved
				// user id nothing further happens.
				string uid = PlayerPrefs.GetString ("userid", "");
				string pwd = PlayerPrefs.GetString ("passwd", "");
				if(uid.CompareTo("") != 0)
				{
					this.GetComponent<UILogin>().OnClickLogin(uid, pwd);
				}
			}

		}
		else
		{
			if (!isLoadingScene) {
				MessageBox.Instance.Show ("서버 접속 실패!\n 서버 코드를 다시 확인해 주세요.");
			}
		}
	}

	void InitPlayerPrefs()
	{
		// Blanking userid stops the loading scene's automatic login, because it only logs in with
		// a non-empty saved id.
		PlayerPrefs.SetString ("serverCode", DataManager.Instance().CurrentServerCode);
		PlayerPrefs.SetString ("userid", "");
		PlayerPrefs.SetString ("passwd", "");
	}
}
