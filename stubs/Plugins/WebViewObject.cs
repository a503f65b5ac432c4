// Stand-in for the WebViewObject plug-in (a native web view; none here): keeps the loaded URL with its back/forward history and prints what it shows.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> onLoaded;
	readonly List<string> history = new List<string>();
	int current = -1;
	bool visible;

	public string Url => current >= 0 ? history[current] : null;
	public int MarginLeft { get; private set; }
	public int MarginTop { get; private set; }
	public int MarginRight { get; private set; }
	public int MarginBottom { get; private set; }

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
	{
		onLoaded = ld;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		MarginLeft = left; MarginTop = top; MarginRight = right; MarginBottom = bottom;
	}

	public void SetVisibility(bool v) => visible = v;

	/// <summary>Opens url: forward history is dropped, the page counts as loaded at once.</summary>
	public void LoadURL(string url)
	{
		history.RemoveRange(current + 1, history.Count - current - 1);
		history.Add(url);
		current++;
		Show();
	}

	public void GoBack()
	{
		if (current <= 0)
			return;
		current--;
		Show();
	}

	public void GoForward()
	{
		if (current >= history.Count - 1)
			return;
		current++;
		Show();
	}

	void Show()
	{
		EngineHost.Log("WebView " + Url);
		onLoaded?.Invoke(Url);
	}
}
