// Stand-in for the Unity editor's scene files (engine not available here): what a scene holds is built in code, and serialized fields are filled the way the scene would have them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Building blocks for the host's scenes and prefabs: roots, children, components with what they
/// need beside them, placeholder art, and the generic fill of serialized fields.
/// </summary>
public static class Kit
{
	public static readonly Assembly Scripts = typeof(DataManager).Assembly;

	/// <summary>
	/// The picture the scenes' test-picture fields stand for (set by the console's pick); null gives
	/// a blank placeholder.
	/// </summary>
	public static string TestPicturePath;

	// Script types that a scene holds more than once: a field of one of these never reuses another
	// field's object.
	static readonly HashSet<string> nonUnique = new HashSet<string>
	{
		"UIPanelMove", "UIPanelCategory", "CategoryButtonManager", "CategoryPresentation", "GrabView",
		"GrabPoint", "UITutorial", "UIImageClickHandle", "UIPatternStretch"
	};

	// Fields that the scenes leave empty (their scripts check for null or set them at run time).
	static readonly HashSet<string> leftEmpty = new HashSet<string>
	{
		"UIPanelMove.openButton", "UIPanelMove.ImageManager", "UIPanelMove.memo", "UIPanelMove.buttonPopup",
		"UIBodyPanel.prevTagButton", "UIPatternPanel.prevTagButton", "UICursor._targetTrans", "Memo._startMemoType",
		"MatchTemplateButton.input", "TexScissor._texRead", "GrabView._texWrite"
	};

	public static Type T(string name)
	{
		return Scripts.GetType(name, true);
	}

	// ------------------------------------------------------------------ objects

	/// <summary>
	/// A scene's root: a screen-space canvas tagged "Canvas", centred on the 1080x1920 screen so that
	/// world positions under it are screen pixels. Built inactive; Activate it when filled.
	/// </summary>
	public static GameObject Root(string name)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.SetActive(false);
		go.tag = "Canvas";
		go.AddComponent<Canvas>();
		RectTransform rt = (RectTransform)go.transform;
		rt.sizeDelta = new Vector2(1080, 1920);
		rt.position = new Vector3(540, 960, 0);
		return go;
	}

	/// <summary>A UI child (RectTransform, 100x100 at the parent's centre) with the given components.</summary>
	public static GameObject Child(GameObject parent, string name, params Type[] types)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		((RectTransform)go.transform).sizeDelta = new Vector2(100, 100);
		foreach (Type t in types)
		{
			Equip(go, t);
		}
		return go;
	}

	/// <summary>A world-space object (plain Transform at the parent's origin).</summary>
	public static GameObject Node(GameObject parent, string name, params Type[] types)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		foreach (Type t in types)
		{
			Equip(go, t);
		}
		return go;
	}

	public static Component Add(GameObject go, string scriptName)
	{
		return Equip(go, T(scriptName));
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return (T)Equip(go, typeof(T));
	}

	public static RectTransform Rect(GameObject go, float x, float y, float w, float h)
	{
		RectTransform rt = (RectTransform)go.transform;
		rt.localPosition = new Vector3(x, y, 0);
		rt.sizeDelta = new Vector2(w, h);
		return rt;
	}

	/// <summary>Adds a component with what the scene always puts beside it (a button's image and label, ...).</summary>
	public static Component Equip(GameObject go, Type t)
	{
		if (typeof(Selectable).IsAssignableFrom(t) && go.GetComponent<Graphic>() == null && t != typeof(Slider))
		{
			go.AddComponent<Image>();
		}
		Component c = go.AddComponent(t);
		if (c is Selectable sel && go.GetComponent<Graphic>() != null)
		{
			sel.targetGraphic = go.GetComponent<Graphic>();
		}
		if (c is Button || c is Toggle)
		{
			Child(go, "Text", typeof(Text)).GetComponent<Text>().text = go.name;
		}
		else if (c is InputField input)
		{
			input.textComponent = Child(go, "Text", typeof(Text)).GetComponent<Text>();
		}
		else if (c is ScrollRect scroll)
		{
			scroll.content = (RectTransform)Child(go, "Content").transform;
		}
		else if (c is MeshRenderer mr)
		{
			if (go.GetComponent<MeshFilter>() == null)
			{
				go.AddComponent<MeshFilter>();
			}
			mr.material = new Material(Shader.Find("Unlit/Texture"));
			mr.material.mainTexture = Blank();
		}
		else if (c is SpriteRenderer sr)
		{
			sr.sprite = BlankSprite();
		}
		return c;
	}

	/// <summary>A button (image, label) that calls method on target when clicked, as the scene's wiring would.</summary>
	public static Button Button(GameObject parent, string name, Component target = null, string method = null, string arg = null)
	{
		GameObject go = Child(parent, name, typeof(Button));
		if (target != null)
		{
			Wire(go, target, method, arg);
		}
		return go.GetComponent<Button>();
	}

	public static Toggle Toggle(GameObject parent, string name, ToggleGroup group, bool isOn, Component target = null, string method = null)
	{
		GameObject go = Child(parent, name, typeof(Toggle));
		Toggle toggle = go.GetComponent<Toggle>();
		toggle.isOn = isOn;
		toggle.group = group;
		if (target != null)
		{
			Wire(go, target, method, null);
		}
		return toggle;
	}

	public static Wire Wire(GameObject go, Component target, string method, string arg)
	{
		Wire w = go.AddComponent<Wire>();
		w.target = target;
		w.method = method;
		w.arg = arg ?? "";
		return w;
	}

	public static PointerWire OnPointer(GameObject go, Component target, string down, string up = "")
	{
		if (go.GetComponent<Graphic>() == null)
		{
			go.AddComponent<Image>();
		}
		PointerWire w = go.AddComponent<PointerWire>();
		w.target = target;
		w.down = down ?? "";
		w.up = up ?? "";
		return w;
	}

	// ------------------------------------------------------------------ fields

	public static object Get(object target, string field)
	{
		return Field(target.GetType(), field).GetValue(target);
	}

	public static void Set(object target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
	}

	static FieldInfo Field(Type t, string name)
	{
		for (; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				return f;
			}
		}
		throw new MissingFieldException(name);
	}

	/// <summary>
	/// Fills every still-empty serialized field of the scripts under root (and of those it creates):
	/// a child object named after the field carrying the field's component type (the scene's one
	/// instance of a script type is reused), blank art, empty arrays and lists, "" strings, new
	/// serializable records, and prefabs for the fields that scripts clone.
	/// </summary>
	public static void Fill(GameObject root)
	{
		HashSet<Component> done = new HashSet<Component>();
		bool more = true;
		while (more)
		{
			more = false;
			foreach (Component c in root.GetComponentsInChildren<Component>(true))
			{
				if (c != null && c.GetType().Assembly == Scripts && done.Add(c))
				{
					FillFields(c, c.gameObject, root);
					more = true;
				}
			}
		}
	}

	static IEnumerable<FieldInfo> SerializedFields(Type t)
	{
		for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
				{
					yield return f;
				}
			}
		}
	}

	static void FillFields(object target, GameObject owner, GameObject root)
	{
		foreach (FieldInfo f in SerializedFields(target.GetType()))
		{
			Type ft = f.FieldType;
			object value = f.GetValue(target);
			if (value != null || leftEmpty.Contains(f.DeclaringType.Name + "." + f.Name) || leftEmpty.Contains(target.GetType().Name + "." + f.Name))
			{
				continue;
			}
			if (ft == typeof(string))
			{
				f.SetValue(target, "");
			}
			else if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
			{
				if (owner != null)
				{
					f.SetValue(target, Make(ft, target.GetType().Name + "." + f.Name, f.Name, owner, root));
				}
				else if (IsArt(ft))
				{
					f.SetValue(target, Make(ft, "", f.Name, null, root));
				}
			}
			else if (ft.IsArray)
			{
				f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
			}
			else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
			{
				f.SetValue(target, Activator.CreateInstance(ft));
			}
			else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
			{
				object record = Activator.CreateInstance(ft);
				FillFields(record, null, root);
				f.SetValue(target, record);
			}
		}
	}

	static bool IsArt(Type t)
	{
		return typeof(Texture).IsAssignableFrom(t) || t == typeof(Sprite) || t == typeof(Material);
	}

	static UnityEngine.Object Make(Type ft, string key, string name, GameObject owner, GameObject root)
	{
		if (ft == typeof(Sprite))
		{
			return BlankSprite();
		}
		if (typeof(Texture).IsAssignableFrom(ft))
		{
			return ft.IsAssignableFrom(typeof(Texture2D)) ? Blank() : null;
		}
		if (ft == typeof(Material))
		{
			Material m = new Material(Shader.Find("Unlit/Texture"));
			m.mainTexture = Blank();
			return m;
		}
		if (name.IndexOf("pref", StringComparison.OrdinalIgnoreCase) >= 0)
		{
			GameObject prefab = Prefabs.ForField(key);
			return ft == typeof(GameObject) ? (UnityEngine.Object)prefab : prefab.GetComponent(ft);
		}
		if (ft == typeof(GameObject))
		{
			return Child(owner, name);
		}
		if (ft == typeof(Transform) || ft == typeof(RectTransform))
		{
			return Child(owner, name).transform;
		}
		if (ft.Assembly == Scripts && !nonUnique.Contains(ft.Name))
		{
			Component existing = root.GetComponentInChildren(ft, true);
			if (existing != null)
			{
				return existing;
			}
		}
		return Equip(Child(owner, name), ft);
	}

	// ------------------------------------------------------------------ art

	/// <summary>A blank placeholder texture (white unless told).</summary>
	public static Texture2D Blank(int w = 64, int h = 64, Color? color = null)
	{
		Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
		Color c = color ?? Color.white;
		Color[] pixels = new Color[w * h];
		for (int i = 0; i < pixels.Length; i++)
		{
			pixels[i] = c;
		}
		tex.SetPixels(pixels);
		tex.Apply();
		tex.name = "placeholder";
		return tex;
	}

	public static Sprite BlankSprite(Color? color = null)
	{
		Texture2D tex = Blank(64, 64, color);
		return Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>The picture picked with the console's pick, or a blank placeholder.</summary>
	public static Texture2D TestPicture()
	{
		if (TestPicturePath != null && File.Exists(TestPicturePath))
		{
			Texture2D tex = new Texture2D(2, 2);
			if (tex.LoadImage(File.ReadAllBytes(TestPicturePath)))
			{
				tex.name = Path.GetFileNameWithoutExtension(TestPicturePath);
				return tex;
			}
		}
		return Blank();
	}
}
