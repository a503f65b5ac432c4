/*
 * Runs the sign-up form. OnClickJoin checks each field in order, stops with a message at the first
 * problem, and otherwise posts the new account to the user-create endpoint. OnHttpRequest,
 * subscribed just before the post, reads success and reason from the JSON reply. It then either
 * shows the failure or confirms and opens the login scene. Start raises the form while the
 * nickname or email field changes and puts it back when editing ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.Events;
using System.Text.RegularExpressions;

public class UIJoin : MonoBehaviour {
	public InputField UserID;
	public InputField Password;
	public InputField PasswordCheck;
	public InputField Nickname;
	public InputField Email;

	public RectTransform allContent;

	static UnityAction fv;

	bool success = false;

	// Use this for initialization
	void Start () {
		// newy is computed once in Start, so the raised position stays fixed 700 units above the
		// start instead of climbing with each keystroke.
		float newy = allContent.position.y + 700;
		Nickname.onValueChanged.AddListener((string text) => { allContent.position = new Vector3(allContent.position.x, newy, 0f); });
		Email.onValueChanged.AddListener((string text) => { allContent.position = new Vector3(allContent.position.x, newy, 0f); });
		Nickname.onEndEdit.AddListener((string text) => { allContent.localPosition = Vector2.zero; });
		Email.onEndEdit.AddListener((string text) => { allContent.localPosition = Vector2.zero; });
	}

	public void OnClickBack()
	{
		SceneChanger.Instance().ChangeSceneToBack();
	}

	public void OnClickGotoLogin()
	{
		SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.LOGIN, true);
	}

	public void OnClickJoin()
	{
		string uid = UserID.text;

		if(uid == "")
		{
			MessageBox.Instance.Show("사용자 아이디를 입력해 주세요.");
			return;
		}

		string pwd = Password.text;

		if(pwd == "")
		{
			MessageBox.Instance.Show("비밀번호를 입력해 주세요.");
			return;
		}

		string pwdc = PasswordCheck.text;

		if(pwd != pwdc)
		{
			MessageBox.Instance.Show("비밀번호와 비밀번호 확인에 입력한 사항이 일치하지 않습니다.");
			return;
		}

		string nickname = Nickname.text;

		if(nickname == "")
		{
			MessageBox.Instance.Show("사용자 이름을 입력해 주세요.");
			return;
		}

		string email = Email.text;

		if(email == "")
		{
			MessageBox.Instance.Show("이메일 주소를 입력해 주세요.");
			return;
		}

		// The pattern accepts letters, digits and + _ . - before the @, then one or more labels
		// that end in a dot, then 2 to 6 letters; it is anchored only at the start.
		Regex rx = new Regex(@"^[A-Za-z0-9+_.-]+@(?:[A-Za-z0-9-]+\.)+[A-Za-z]{2,6}\b");
		if(!rx.IsMatch(email))
		{
			MessageBox.Instance.Show("유효한 이메일 주소를 입력해 주세요.");
			return;
		}

		Dictionary<string, string> reqParams = new Dictionary<string, string>();
		reqParams.Add ("username", uid);
		reqParams.Add ("passwd", pwd);
		reqParams.Add ("email", email);
		reqParams.Add ("profileName", nickname);
		reqParams.Add ("userFabricCount", "0");
		reqParams.Add ("userType", 1.ToString());
		reqParams.Add ("cgid", 0.ToString());

		// The handler is added on each click and removes itself on the first reply it receives.
		WWWHelper.Instance.OnHttpRequest += OnHttpRequest;
		WWWHelper.Instance.postHeader (8282, DataManager.BaseURL + "/manager/user/create", reqParams, DataManager.Instance().SessionCookie, null, null);
	}

	void OnHttpRequest(int i_id, WWW i_www)
	{
		WWWHelper.Instance.OnHttpRequest -= OnHttpRequest;

		if (i_www.error != null) {
			return;
		}

		Debug.Log ("OnHttpRequest : " + i_id + "\n" + i_www.text);

		switch (i_id) {
		case 8282:
			{
				// "{"success": false, "reason": "NameAlreadyExists"}"

				Dictionary<string, object> dic = MyJson.Read (i_www.text);

				// success is a field, so a reply without this key keeps the value from an earlier
				// reply.
				if(dic.ContainsKey("success"))
				{
					success = System.Boolean.Parse( dic["success"].ToString ());
				}

				string result = null;

				if(dic.ContainsKey("reason"))
				{
					result = "\n" + dic["reason"].ToString ();
				}

				if(!success)
				{
					// Only NameAlreadyExists gets its own text; any other reason, or none, becomes
					// a generic try-again message.
					if(result != null && result.Contains("NameAlreadyExists"))
						result = "\n이미 사용중인 사용자 아이디 입니다.";
					else
						result = "\n나중에 다시 시도해 주세요.";
					MessageBox.Instance.Show( "회원가입에 실패하였습니다." + result );
					return;
				}

				MessageBox.Instance.Show( "정상적으로 회원으로 등록되었습니다.\n회원님의 사용자 아이디는 "+UserID.text+" 입니다.", delegate { SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.LOGIN, true); } );
			}
			break;
		}
	}

	void OnClickOk()
	{
		if(success)
			SceneChanger.Instance().ChangeSceneToBack();
	}
}
