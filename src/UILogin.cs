/*
 * Runs the login form and its keyboard navigation. OnClickLogin posts the id and password to the
 * login endpoint and subscribes OnHttpRequest for the reply. On success, OnHttpRequest stores the
 * user id, permission and session cookie in DataManager and saves the credentials in PlayerPrefs.
 * Unless isLoadingScene is set, it then confirms and leaves the scene. Update moves focus through
 * navFields with Tab and Shift+Tab and submits on Return; UIChooseServer and UILoading call the
 * two-argument OnClickLogin directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.EventSystems;

public class UILogin : MonoBehaviour {

	public enum NavigationDirection
	{
		Down = 0,
		Up = 1,
	}

	public Toggle autoLogin;
	public InputField UserID;
	public InputField Password;	

	string userid;
	string passwd;
	EventSystem eventSystem;
	public NavigationDirection Direction;
	public bool isLoadingScene = false;
	[SerializeField]
	public GameObject[] navFields;

	private int selected;
	private int maxArray;
	private GameObject currentSelected;

	bool success = false;

	// Use this for initialization
	void Start () {
		// With no navFields, selected and maxArray both stay 0, so neither Tab direction moves
		// anything.
		if (navFields.Length == 0) return;
		selected = 0;
		maxArray = navFields.Length-1;
		currentSelected = navFields [selected].gameObject;
	}


	void Update ()
	{
		// Shift+Tab is tested first, because otherwise the plain Tab branch would also fire while
		// Shift is held.
		if (Input.GetKey (KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Tab)) {
			// Focus stops at either end of navFields instead of wrapping around.
			if (selected > 0) {
				selected--;
				currentSelected = navFields [selected].gameObject;

				if (EventSystem.current == null)
					return;
				EventSystem.current.SetSelectedGameObject (currentSelected);
				if (GetComponent<InputField> () != null) { // 스크립트명 InputField는 유니티 표준에서 시스템 입력창에서 활성화 시키는 스크립트입니다. 별도 개발 스크립트명 중복 주의하셔야 합니다.
					GetComponent<InputField> ().Select ();
					GetComponent<InputField> ().ActivateInputField ();
				}
			}
		}
		else if (Input.GetKeyDown(KeyCode.Tab)) {
			if (selected < maxArray) {
				selected++;
				currentSelected = navFields [selected].gameObject;

				if (EventSystem.current == null)
					return;
				EventSystem.current.SetSelectedGameObject (currentSelected);
				if (GetComponent<InputField> () != null) { // 스크립트명 InputField는 유니티 표준에서 시스템 입력창에서 활성화 시키는 스크립트입니다. 별도 개발 스크립트명 중복 주의하셔야 합니다.
					GetComponent<InputField> ().Select ();
					GetComponent<InputField> ().ActivateInputField ();
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.Return))
		{
			// Return submits only while the field at index 1 is selected.
			if (selected ==1) {
				OnClickLogin();
			}
		}
	}

	public void OnClickJoin()
	{
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.JOIN, true);
	}

	public void OnClicKFindInfo()
	{
		MessageBox.Instance.Show("준비 중인 기능입니다.");
	}

	public void OnClickBack()
	{
		SceneChanger.Instance().ChangeSceneToBack();
	}
		

	public void OnClickChooseServer()
	{
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.CHOOSESERVER, true);
	}

	public void OnClickLogin()
	{
		string uid = UserID.text;
		string pwd = Password.text;

		OnClickLogin (uid, pwd);
	}

	public void OnClickNothing()
	{
		MessageBox.Instance.Show("개발중인 기능입니다.");
	}

	public void OnClickLogin(string id, string pw)
	{
		// Kept so that the reply handler can save them to PlayerPrefs after a successful login.
		userid = id;
		passwd = pw;

		WWWHelper.Instance.OnHttpRequest += OnHttpRequest;

		Dictionary<string, string> reqParams = new Dictionary<string, string>();
		reqParams.Add ("username", id);
		reqParams.Add ("password", pw);

		WWWHelper.Instance.postHeader (999,DataManager.BaseURL + "/login", reqParams, DataManager.Instance().SessionCookie, null, null);
	}

	void OnHttpRequest(int i_id, WWW i_www)
	{
		Debug.Log ("onclcickclggong");
		WWWHelper.Instance.OnHttpRequest -= OnHttpRequest;

		// A transport error shows the network message even on the loading scene.
		if (i_www.error != null) {
			Debug.Log ("[Error] " + i_www.error + "\n" + i_www.url);

			GameObject Canvas = GameObject.FindGameObjectWithTag ("Canvas");
			MessageBox.Instance.Show ("네트워크에 연결되어 있지 않거나 네트워크의 상태가 좋지 않습니다.");
			return;
		}

		switch (i_id) {
		case 999:
			{
				Dictionary<string, object> dic = MyJson.Read (i_www.text);

				if(dic.ContainsKey("success"))
				{
					success = System.Boolean.Parse( dic["success"].ToString ());
				}

				string reason = null;

				if(dic.ContainsKey("reason"))
				{
					reason = "\n" + dic["reason"].ToString ();
				}


				if(!success)
				{					
					// On the loading scene, a failed automatic login stays silent.
					if(!isLoadingScene) {
						// Any other reason is shown as the server sent it, after a newline.
						if(reason != null && reason.Contains("InsufficientParameter"))
							reason = "\n사용자 아이디와 비밀번호를 입력해 주세요.";
						else if(reason != null && reason.Contains("InvalidIdPasswd"))
							reason = "\n사용자 아이디와 비밀번호가 일치하지 않습니다.";
						
						MessageBox.Instance.Show( "로그인에 실패하였습니다." + reason );
					}
					return;
				}

				DataManager.Instance().UserID = userid;
				DataManager.Instance().UserAuth = dic["permission"].ToString();

				// refresh session cookie
				if(i_www.responseHeaders.ContainsKey("SET-COOKIE")) {
						
					// The cookie header is split on semicolons and the first piece containing
					// sessionid is stored; the break stops processing after that piece.
					char[] cutter = new char[]{ ';' };
					string[] cookieLines = i_www.responseHeaders["SET-COOKIE"].Split(cutter);
					foreach(string c in cookieLines) {
							
						if(string.IsNullOrEmpty(c))
							continue;
							
						if(c.Contains("sessionid")) {
							DataManager.Instance().SetSessionCookie(c);
							// The managed fabric list is emptied on every new session.
							DataManager.Instance().ListFabricManaged.Clear();
							PlayerPrefs.SetString ("userid", userid);
							PlayerPrefs.SetString ("passwd", passwd);
							if (!isLoadingScene) {
							
								MessageBox.Instance.Show ("정상적으로 로그인 되었습니다.", () => {

									// Arriving from the join scene uses ChangeSceneToBack3 instead
									// of a single step back.
									if (SceneChanger.Instance ().GetPrevScene () == SceneChanger.SCENE.JOIN) {
										SceneChanger.Instance ().ChangeSceneToBack3 ();
									} else {
										MoveToBack ();
									}

								} );
							}
							break;
						}
					}
				}
			}
			break;
		}
	}

	private void MoveToBack()
	{
		SceneChanger.Instance ().ChangeSceneToBack ();
	}
}
