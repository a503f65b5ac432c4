using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System;
using System.IO;


public class FileUploader : MonoBehaviour
{
	string fileName;

	Texture2D resultTexture;

	private static FileUploader _instance;

	public static FileUploader Instance()
	{
		if (_instance == null)
		{
			_instance = new GameObject("FileUploader").AddComponent<FileUploader>();
			DontDestroyOnLoad(_instance);
		}

		return _instance;
	}

	public void SendPNG()
	{
	}

	public void OpenImage()
	{
		resultTexture = null;

		// 로그인 유무 검사
		if (DataManager.Instance().SessionCookieIsSet == false)
		{
			MessageBox.Instance.Show("먼저 로그인 후 사용해주세요.\n 바로 로그인 화면으로 이동하시겠습니까?", null,
				delegate {
					SceneChanger.Instance().ChangeScene(SceneChanger.SCENE.LOGIN, true);
				},
				delegate {
			});

			return;
		}

#if UNITY_EDITOR
		string path = UnityEditor.EditorUtility.OpenFilePanel("Select image file", "", "");
		if (path.Length > 0) 
		{
			resultTexture = new Texture2D(512, 512);
			resultTexture.LoadImage(File.ReadAllBytes(path));
			OnImagePicked(resultTexture, path);
		}
#else
		// The editor's file dialog is not in a player; the gallery picker hands its picture to
		// OnImagePicked.
		NativeToolkit.OnImagePicked += OnImagePicked;
		NativeToolkit.PickImage();
#endif
	}

	void OnImagePicked(Texture2D i_tex, string i_path) 
	{
		// Unsubscribes so one pick starts only one upload, even if the handler was added more than
		// once.
		NativeToolkit.OnImagePicked -= OnImagePicked;
		// Takes the text after the last '/', so a path written only with '\' keeps its folders in
		// the name.
		fileName = i_path.Substring(i_path.LastIndexOf("/")+1);
		string ext = fileName.Substring(fileName.LastIndexOf(".")+1);
		// Removes the extension and its dot: "C:/pics/rose.jpg" becomes "rose". A name with no dot
		// is kept whole.
		if (fileName.Contains("."))
			fileName = fileName.Substring(0, fileName.Length-ext.Length-1);

		NameValueCollection nvc = new NameValueCollection();
		nvc.Add("CID", "12");
		nvc.Add("Visible", "true");


		StartCoroutine(UploadFabric(	i_tex,
						 				DataManager.BaseURL + "/manager/fabric/create",
						 				nvc ) );
	}


	public void UploadFabricByTexture(Texture2D tex)
	{
		NameValueCollection nvc = new NameValueCollection();
		nvc.Add("CID", "12");
		nvc.Add("Visible", "true");
		
		StartCoroutine(UploadFabric(tex,
		                            DataManager.BaseURL + "/manager/fabric/create",
		                            nvc ) );
	}


	/// Post multipart upload of a texture
	IEnumerator UploadFabric(Texture2D tex, string URL = null, NameValueCollection nvc = null )
	{   
		yield return new WaitForEndOfFrame();

		// The resized copy is what gets encoded; the texture passed in is destroyed right after,
		// so callers must not use it once the upload starts.
		Texture2D resizedTex = TextureAndMatUtil.ResizeTexture(tex);
		byte[] bytes = resizedTex.EncodeToPNG(); 
		Destroy(tex);
		
		// Ticks in hex make a boundary that will not appear in the form text or in the PNG bytes.
		string boundary = "---------------------------" + System.DateTime.Now.Ticks.ToString("x");
		
		System.Text.Encoding encoding = System.Text.Encoding.ASCII;
		// Every part starts with CRLF, "--" and the boundary; the first part's leading CRLF sits
		// before the first boundary, where multipart treats it as preamble.
		byte[] boundaryBytes = encoding.GetBytes("\r\n--" + boundary + "\r\n");
		
		HttpWebRequest webrequest = (HttpWebRequest)HttpWebRequest.Create(URL);
		webrequest.ContentType = "multipart/form-data; boundary=" + boundary;
		webrequest.Method = "POST";
		webrequest.KeepAlive = true;
		
		/* 요청 시 쿠키정보 추가 */
		foreach(KeyValuePair<string, string> pair in DataManager.Instance().SessionCookie)
		{
			// The session cookie entries are sent as raw headers; without them the server treats
			// the upload as signed out.
			webrequest.Headers.Add(pair.Key, pair.Value);
		}
		
		webrequest.Credentials = CredentialCache.DefaultCredentials;
		
		// Fetching the request stream locks the headers, so every header and credential must be
		// set before this call.
		Stream requestStream = webrequest.GetRequestStream();

		if(nvc != null)
		{
			string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
			
			foreach(string key in nvc.Keys)
			{
				requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
				string formitem = string.Format(formdataTemplate, key, nvc[key]);
				byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
				requestStream.Write(formitembytes, 0, formitembytes.Length);
			}
			// This boundary opens the file part, whose headers follow with no boundary of their
			// own.
			requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
		}
		
		string headerTemplate = 
			"Content-Disposition: form-data; name=\"{0}\";filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
		
		// The server reads the file from the "qqfile" field, and the sent name always ends in
		// ".png" whatever the picked file's type was, because the bytes are PNG.
		string header = string.Format(headerTemplate, "qqfile", fileName + ".png", "image/png");
		byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
		requestStream.Write(headerbytes, 0, headerbytes.Length);
		requestStream.Write(bytes, 0, bytes.Length);
		
		// The closing boundary ends in "--"; the server may reject a body that lacks it.
		byte[] trailer = encoding.GetBytes("\r\n--" + boundary + "--\r\n");
		requestStream.Write(trailer, 0, trailer.Length);
		requestStream.Close();
		
		WebResponse response = null;
		try
		{
			// This call blocks the main thread until the server answers, since it is not awaited
			// between yields.
			response = webrequest.GetResponse();
			Stream stream = response.GetResponseStream();
			StreamReader reader = new StreamReader(stream);
			
			Dictionary<string, object> dicJson = MyJson.Read(reader.ReadToEnd());

			bool success = false;
			// A reply with no "success" key counts as a failure.
			if(dicJson.ContainsKey("success"))
				success = bool.Parse(dicJson["success"].ToString());
			
			string reason = null;
			if(dicJson.ContainsKey("reason"))
				reason = "\n" + dicJson["reason"].ToString();
			
			if(success == false) {
				// The server's "UploadMax3" code is replaced with a readable message about the
				// three-pattern limit.
				if(reason != null && reason.Contains("UploadMax3"))
					reason = "\n패턴 이미지는 최대 3개까지 업로드할 수 있습니다.";

				MessageBox.Instance.Show("파일 전송 실패. " + reason);
			} else {
				DataManager.Instance().SendBroadcastMessage(DataManager.MESSAGE.FABRIC_INSERT_COMPLETE);
			}
		}
		catch(Exception e)
		{
			// Network and JSON errors are logged and shown as a failed upload.
			Debug.Log("Error uploading file: " + e);
			MessageBox.Instance.Show("파일 전송 실패. ");
			if(response != null)
			{
				response.Close();
				response = null;
			}
		}
		finally
		{
			if(response != null)
				response.Close();
			webrequest = null;
		}
	}
	
	IEnumerator POST(string URL, NameValueCollection nvc)
	{
		yield return new WaitForEndOfFrame();
		
		string boundary = "---------------------------" + System.DateTime.Now.Ticks.ToString("x");
		
		System.Text.Encoding encoding = System.Text.Encoding.ASCII;
		byte[] boundarybytes = encoding.GetBytes("\r\n--" + boundary + "\r\n");
		
		HttpWebRequest webrequest = (HttpWebRequest)HttpWebRequest.Create(URL);
		webrequest.ContentType = "multipart/form-data; boundary=" + boundary;
		webrequest.Method = "POST";
		webrequest.KeepAlive = true;
		webrequest.Credentials = CredentialCache.DefaultCredentials;
		
		Stream requestStream = webrequest.GetRequestStream();
		
		string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
		foreach (string key in nvc.Keys)
		{
			requestStream.Write(boundarybytes, 0, boundarybytes.Length);
			string formitem = string.Format(formdataTemplate, key, nvc[key]);
			byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
			requestStream.Write(formitembytes, 0, formitembytes.Length);
		}
		
		// Write the trailer and close the stream
		byte[] trailer = encoding.GetBytes("\r\n--" + boundary + "--\r\n");
		requestStream.Write(trailer, 0, trailer.Length);
		requestStream.Close();
		
		WebResponse response = null;
		try
		{
			response = webrequest.GetResponse();
			Stream stream = response.GetResponseStream();
			StreamReader reader = new StreamReader(stream);
		}
		catch(Exception e)
		{
			Debug.Log("Error sending POST: " + e);
			if (response != null) 
			{
				response.Close();
				response = null;
			}
		}
		finally
		{
			if (response != null)
				response.Close();
			webrequest = null;
		}        
	} 

	void OnHttpRequest(int i_id, WWW i_www)
	{
		WWWHelper.Instance.OnHttpRequest -= OnHttpRequest;
		
		if (i_www.error != null) {
			Debug.Log ("[Error] " + i_www.error + "\n" + i_www.url);        
		} 
		else {
			Debug.Log ("OnHttpRequest : " + i_id + "\n" + i_www.text);
			// Id 999 is the session request; only its failure shows a message, and other ids are
			// only logged.
			if(i_id == 999) // 세션 획득 실패
			{
				Dictionary<string, object> dicJson = MyJson.Read(i_www.text);
				
				bool success = false;
				if(dicJson.ContainsKey("success"))
					success = bool.Parse(dicJson["success"].ToString());
				
				string reason = null;
				if(dicJson.ContainsKey("reason"))
					reason = "\n" + dicJson["reason"].ToString();
				
				if(success == false)
					MessageBox.Instance.Show("로그인 실패" + reason);
			}
		}
	}
}
