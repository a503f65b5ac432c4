using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends the app's web requests, each with an id, and raises OnHttpRequest(id, www) when its
/// reply arrives, errors included (www.error is then set). Lives on its own object kept across
/// scenes, made on first use.
/// </summary>
public class WWWHelper : MonoBehaviour
{
	public delegate void HttpRequestHandler(int i_id, WWW i_www);
	public event HttpRequestHandler OnHttpRequest;

	private static WWWHelper _instance;

	public static WWWHelper Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("WWWHelper");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<WWWHelper>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// GET; the headers (the session cookie) go with it when there are any.
	/// </summary>
	public void getHeader(int i_id, string i_url, Dictionary<string, string> i_headers)
	{
		WWW www;
		if (i_headers.Count == 0)
			www = new WWW(i_url);
		else
			www = new WWW(i_url, null, new Dictionary<string, string>(i_headers));
		StartCoroutine(WaitForReply(i_id, www));
	}

	/// <summary>
	/// POST of the form fields with the given headers (the session cookie). With i_file the body
	/// is multipart and carries it as the field "file" (a PNG).
	/// </summary>
	public void postHeader(int i_id, string i_url, Dictionary<string, string> i_fields, Dictionary<string, string> i_headers, byte[] i_file = null, string i_fileName = null)
	{
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> pair in i_fields)
			form.AddField(pair.Key, pair.Value);
		if (i_file != null)
			form.AddBinaryData("file", i_file, i_fileName, "image/png");

		// The form's own headers carry its content type; the caller's are added to them.
		Dictionary<string, string> headers = form.headers;
		foreach (KeyValuePair<string, string> pair in i_headers)
			headers[pair.Key] = pair.Value;
		StartCoroutine(WaitForReply(i_id, new WWW(i_url, form.data, headers)));
	}

	IEnumerator WaitForReply(int i_id, WWW i_www)
	{
		yield return i_www;

		if (OnHttpRequest != null)
			OnHttpRequest(i_id, i_www);
	}
}
