// Stand-in for the project's prefab assets (engine not available here): the objects that scripts load from Resources or clone from their fields.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs: Resources paths the scripts load, and the list items, overlays and boxes they clone,
/// each with the children their code finds.
/// </summary>
public static class Prefabs
{
	public static void Register()
	{
		EngineHost.AddResource("Prefabs/SceneManager", SceneManager());
		EngineHost.AddResource("Prefabs/MessageBox", EngineHost.AsPrefab(MessageBox(null)));
		EngineHost.AddResource("Prefabs/Loading", Loading());
		Texture2D clear = Kit.Blank(4, 4, Color.clear);
		Sprite sprite = Sprite.Create(clear, new UnityEngine.Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		sprite.name = "clear";
		EngineHost.AddResource("UI/clear", sprite);
	}

	/// <summary>The prefab for a script field that is cloned at run time ("Type.field").</summary>
	public static GameObject ForField(string key)
	{
		string field = key.Substring(key.LastIndexOf('.') + 1);
		switch (field)
		{
			case "LoadingPrefab":
			case "loadingPrefab":
				return Loading();
			case "_prefProductButton":
				return Item("ProductButton", "Loading");
			case "_prefPatternButton":
				return FabricButton();
			case "_prefLayerButton":
				return Item("LayerButton", "LoadingWhite");
			case "_prefTagButton":
				GameObject tag = Item("TagButton", null);
				Kit.Add(tag, "UITagButton");
				return EngineHost.AsPrefab(tag);
			case "buttonPrefab":
				return CategoryButton();
			case "memoBoxPrefab":
				return key.StartsWith("UIMemo.") ? SketchBox() : MemoBox();
			default:
				return EngineHost.AsPrefab(Kit.Child(null, field, typeof(Button)));
		}
	}

	/// <summary>The SceneChanger that lives across scenes.</summary>
	static GameObject SceneManager()
	{
		GameObject go = new GameObject("SceneManager");
		Kit.Add(go, "SceneChanger");
		Kit.Fill(go);
		return go;
	}

	/// <summary>
	/// A message box: the MessageBox object holds the box (hidden until shown) with its text, image
	/// and yes/no/ok/cancel buttons. parent null makes the prefab's object.
	/// </summary>
	public static GameObject MessageBox(GameObject parent)
	{
		GameObject go = Kit.Child(parent, "MessageBox");
		Kit.Rect(go, 0, 0, 1080, 1920);
		Component box = Kit.Add(go, "MessageBox");
		Kit.Add(go, "BringToFront");
		GameObject panel = Kit.Child(go, "messageBoxObject", typeof(Image));
		Kit.Rect(panel, 0, 0, 900, 600);
		Kit.Set(box, "messageBoxObject", panel);
		Kit.Set(box, "textContent", Kit.Child(panel, "textContent", typeof(Text)).GetComponent<Text>());
		Kit.Set(box, "imageContent", Kit.Child(panel, "imageContent", typeof(Image)).GetComponent<Image>());
		Kit.Set(box, "yesButton", Kit.Button(panel, "yesButton"));
		Kit.Set(box, "noButton", Kit.Button(panel, "noButton"));
		Kit.Set(box, "okButton", Kit.Button(panel, "okButton"));
		Kit.Set(box, "cancelButton", Kit.Button(panel, "cancelButton"));
		panel.SetActive(false);
		return go;
	}

	/// <summary>The loading overlay: named and tagged "Loading", as CreateLoading and DeleteLoading find it.</summary>
	public static GameObject Loading()
	{
		GameObject go = Kit.Child(null, "Loading", typeof(Image));
		go.tag = "Loading";
		return EngineHost.AsPrefab(go);
	}

	/// <summary>A list button: its thumbnail as child 0 (an Image), then its label or, when one is named, a spinner child in its place.</summary>
	static GameObject Item(string name, string spinner)
	{
		GameObject go = Kit.Child(null, name, typeof(Button));
		if (spinner != null)
		{
			Object.DestroyImmediate(go.transform.Find("Text").gameObject);
		}
		Kit.Rect(go, 0, 0, 280, 280);
		GameObject thumb = Kit.Child(go, "Image", typeof(Image));
		thumb.transform.SetAsFirstSibling();
		if (spinner != null)
		{
			Kit.Child(go, spinner, typeof(Image));
		}
		return EngineHost.AsPrefab(go);
	}

	/// <summary>A fabric button: thumbnail, Delete and Search buttons, the white spinner.</summary>
	static GameObject FabricButton()
	{
		GameObject go = Kit.Child(null, "FabricButton", typeof(Button));
		Object.DestroyImmediate(go.transform.Find("Text").gameObject);
		Kit.Rect(go, 0, 0, 280, 280);
		Kit.Child(go, "Image", typeof(Image)).transform.SetAsFirstSibling();
		Kit.Child(go, "Delete", typeof(Button));
		Kit.Child(go, "Search", typeof(Button));
		Kit.Child(go, "LoadingWhite", typeof(Image));
		Component pattern = Kit.Add(go, "UIPatternButton");
		Kit.Set(pattern, "_objOnClickReceiver", go);
		return EngineHost.AsPrefab(go);
	}

	/// <summary>A category button: its own image, the plus/minus icon as the first child Image (hidden), the label.</summary>
	static GameObject CategoryButton()
	{
		GameObject go = Kit.Child(null, "CategoryButton", typeof(Button));
		GameObject icon = Kit.Child(go, "Icon", typeof(Image));
		icon.transform.SetAsFirstSibling();
		icon.SetActive(false);
		return EngineHost.AsPrefab(go);
	}

	/// <summary>The simulation memo's text box: an input field that can be dragged and widened.</summary>
	static GameObject MemoBox()
	{
		GameObject go = Kit.Child(null, "MemoBox", typeof(InputField));
		// pivot at the bottom left: DraggableInputField finds the right edge from the position
		Kit.Rect(go, 0, 0, 300, 100).pivot = Vector2.zero;
		Kit.Add(go, "DraggableInputField");
		return EngineHost.AsPrefab(go);
	}

	/// <summary>The sketch memo's text box with its width handle and close button.</summary>
	static GameObject SketchBox()
	{
		GameObject go = Kit.Child(null, "MemoTextBox", typeof(InputField));
		// pivot at the top left: the width handle measures the width from it
		Kit.Rect(go, 0, 0, 300, 100).pivot = new Vector2(0, 1);
		Component box = Kit.Add(go, "UIMemoTextBox");
		GameObject resize = Kit.Child(go, "resizeButton", typeof(Image));
		Kit.Set(Kit.Add(resize, "UIMemoWidthButton"), "memoText", go.transform);
		Button close = Kit.Button(go, "closeButton", box, "RemoveMemoBox");
		// both on the top-right corner, following the width: the handle below it, the close button above
		foreach (RectTransform r in new[] { resize.transform, close.transform })
		{
			r.sizeDelta = new Vector2(40, 40);
			r.anchorMin = r.anchorMax = Vector2.one;
			r.anchoredPosition = new Vector2(0, r == close.transform ? 20 : -20);
		}
		((RectTransform)close.transform.Find("Text")).sizeDelta = new Vector2(40, 40);
		Kit.Set(box, "resizeButton", resize);
		Kit.Set(box, "closeButton", close.gameObject);
		return EngineHost.AsPrefab(go);
	}
}
