/*
 * Shows the logged-in user's ID, server name and authority, and logs out through WWWHelper.
 * OnClickLogout subscribes OnHttpRequest before posting request 999 with the session cookie. The
 * handler ignores other ids and unsubscribes on the 999 reply. On a reported success it clears the
 * user data, the managed fabric list and the saved login preferences, then moves to the login
 * scene once the notice is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIUserPage : MonoBehaviour
{
	public	Text	UserID;
	public	Text	Authority;

	/// <summary>
	/// Stays false unless a reply carries a success value that parses true. OnClickOk also reads
	/// it.
	/// </summary>
	bool	success = false;

	void Start()
	{
		UserID.text = DataManager.Instance().UserID + " 님 환영합니다.\n";
		UserID.text += "접속중인 서버 : " + DataManager.Instance().BaseServerName;
		Authority.text = DataManager.Instance().UserAuth;
	}
	
	public void OnClickBack()
	{
		SceneChanger.Instance().ChangeSceneToBack();
	}
	
	public void OnClickLogout()
	{
		WWWHelper.Instance.OnHttpRequest += OnHttpRequest;

		Dictionary<string, string> formFields = new Dictionary<string, string>();
		formFields.Add("ixtevex", "ixtevex");
		WWWHelper.Instance.postHeader(999, DataManager.BaseURL + "/logout", formFields, DataManager.Instance().SessionCookie);
	}

	private	void	OnHttpRequest(int i_id, WWW i_www)
	{
		// Other requests' replies are left to their own handlers; the logout reply unsubscribes.
		if (i_id != 999)
			return;
		WWWHelper.Instance.OnHttpRequest -= OnHttpRequest;

		// A transport error ends here after the unsubscribe, so a later logout click subscribes
		// again.
		if (i_www.error != null)
		{
			MessageBox.Instance.Show ("네트워크에 연결되어 있지 않거나 네트워크의 상태가 좋지 않습니다.");
			return ;
		}
		
		if (i_id == 999)
		{
			Dictionary<string, object> result = MyJson.Read(i_www.text);
			if (result.ContainsKey("success"))
			{
				// bool.Parse accepts only the text True or False, in any letter case, and throws
				// on anything else.
				success = bool.Parse(result["success"].ToString());
			}
			string sReason = null;
			if (result.ContainsKey("reason"))
			{
				// When a reason is present, it is appended on its own line of the failure message.
				sReason = "\n" + result["reason"].ToString();
			}

			if (!success)
			{
				MessageBox.Instance.Show("로그아웃 실패."+sReason);
				return;
			}
			
			DataManager.Instance().ClearUserInformation();
			DataManager.Instance().ListFabricManaged.Clear();
			
			// preferences data remove
			PlayerPrefs.SetString("userid", "");
			// Blank strings overwrite the stored user id and password preference keys.
			PlayerPrefs.SetString("passwd", "");
			MessageBox.Instance.Show("정상적으로 로그아웃 되었습니다.", ()=> {
				SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.LOGIN);
			});
		}
	}

	void OnClickOk()
	{
		if (success)
		{
			SceneChanger.Instance().ChangeSceneToBack();
		}
	}
}
