/*
 * Passes image-search requests on to DataManager and shows their results, either in the system
 * browser or in an in-app web view. Only one web view exists at a time, held in the static _wvo:
 * opening a new one destroys the old one first. Opening a view turns off back navigation between
 * scenes, and OnClickClose turns it back on.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;

public class ImageSearchModule : MonoBehaviour {

	public GameObject webViewPanel;

	/// <summary>
	/// Static, so every instance of the module shares the same web view.
	/// </summary>
	private static WebViewObject _wvo;

	// Use this for initialization
	void Start () {
		webViewPanel.SetActive(false);
	}

	public void RequestImageSearch(int f_index) 
	{
		DataManager.Instance().RequestRunSearchImage(f_index);
	}

	public void RequestImageSearch(string url)
	{
		// An empty url sends no request.
		if(url != "")
			DataManager.Instance().RequestRunSearchImage(url);
	}

	public void RequestTempImageSearch(Texture2D tex) 
	{
		DataManager.Instance().RequestSaveTempImage(tex);
	}

	public void ShowWebView(string url)
	{
		StartCoroutine(OpenWebView(url));
	}

	IEnumerator OpenWebView(string url)
	{
		if (_wvo != null)
			CloseWebView();

		_wvo = (new GameObject("WebViewObject")).AddComponent<WebViewObject> ();
		_wvo.Init (
			(msg) => {
				Debug.Log (string.Format ("CallFromJS[{0}]", msg));
			},
			false,"Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
			(msg) => {
				Debug.Log (string.Format ("CallOnError[{0}]", msg));
			},
			(msg) => {
				Debug.Log (string.Format ("CallOnLoaded[{0}]", msg));
			},
			true);
		// The bottom margin scales with screen height: 140 at a height of 1920, so a height of
		// 1080 gives 1080*140/1920 = 78 after integer division.
		_wvo.SetMargins (0, 0, 0, Screen.height*140/1920);
		_wvo.SetVisibility (true);

		// A url starting with "http" is loaded with its spaces encoded. Any other url names an
		// .html file under streaming assets.
		if(url.StartsWith("http")) {
			_wvo.LoadURL(url.Replace(" ", "%20"));
		} else {
			// Start Test Code
			string[] exts = new string[]{ ".jpg", ".html" };
			foreach (string ext in exts) 
			{
				// For "page.html" this copies "page.jpg" and then "page.html" into persistent
				// data, and loads only the copied html.
				string fileName = url.Replace(".html", ext);
				string src = System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
				string dst = System.IO.Path.Combine(Application.persistentDataPath, fileName);
				byte[] result = null;
				// A path containing "://" cannot be read with File, so WWW reads it instead.
				if (src.Contains("://")) {  // for Android
					WWW unityWww = new WWW(src);
					yield return unityWww;
					result = unityWww.bytes;
				} else {
					result = System.IO.File.ReadAllBytes(src);
				}
				System.IO.File.WriteAllBytes(dst, result);
				if(ext == ".html") {
					_wvo.LoadURL("file://" + dst.Replace(" ", "%20"));
					break;
				}
			}
			// End Test Code
		}
		webViewPanel.SetActive(true);
		// Back navigation stays off until OnClickClose turns it on again.
		SceneChanger.Instance().DisableChageSceneToBack();
	}
	
	public void OnClickClose() {
		CloseWebView();
		SceneChanger.Instance().EnableChangeSceneToBack();
	}

	public void OnClickBack() {
		_wvo.GoBack();
	}

	public void OnClickNext() {
		_wvo.GoForward();
	}

	void CloseWebView() {
		Destroy(_wvo.gameObject);
		webViewPanel.SetActive(false);
	}

	void OpenImageSearchUrl(string url) {
		Application.OpenURL(url);
	}

	public void MessageReceiver(int msg) {
		switch(msg) {
		// Code 800 opens DataManager's ImageSearchURL in the system browser, not in the web view.
		case 800:
			OpenImageSearchUrl(DataManager.Instance().ImageSearchURL);
			break;
		}
	}

	public void MessageReceiverWithJson(Dictionary<string, object> dicJson) {
		if(dicJson.ContainsKey("URLID") == false) return;

		// This cast works only if URLID is stored as a boxed int.
		int msgid = (int)dicJson["URLID"];
		switch(msgid) {
		case 1000:
			OpenImageSearchUrl(dicJson["url"].ToString());
			break;
		}
	}
}
