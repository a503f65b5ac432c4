// Stand-in for the Unity player loop and the device's screen, keys and pickers (engine not available here): runs frames and applies the typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

/// <summary>
/// The typed-command console: Run(line) applies one command and returns everything printed
/// meanwhile (its own answer and the engine's log). PATH is object names joined with '/', from a
/// root object (the scene root, a kept root) or from the active scene's root; name[2] is the third
/// sibling of that name, and a clone's "(Clone)" may be left out.
/// </summary>
public class HostConsole
{
	/// <summary>
	/// Upper bound on the frames one WaitFrames call runs, so a request that never finishes still
	/// lets the console go on to the next command.
	/// </summary>
	public const int WaitLimit = 600;

	/// <summary>
	/// Collects every line logged during one Run; it is cleared at the start of each Run, so the
	/// returned text covers that command only.
	/// </summary>
	readonly StringBuilder output = new StringBuilder();

	/// <summary>
	/// Set only by the "quit" command; the console itself keeps running, and the caller reads this
	/// to stop.
	/// </summary>
	public bool Quit { get; private set; }

	/// <summary>Registers the scene table and the prefabs.</summary>
	public static void Setup()
	{
		EngineHost.ClearScenes();
		Scenes.Register();
		Prefabs.Register();
	}

	/// <summary>Setup, then the first scene (Loading), as the app starts.</summary>
	public string Boot()
	{
		// Boot goes through Run so that the first scene's log comes back as text, like any other
		// command's.
		Setup();
		return Run("scene " + Scenes.Names[0]);
	}

	public string Run(string line)
	{
		output.Clear();
		// Keeps the previous logger (Console.WriteLine when none is set) so lines still reach it
		// while being captured. The finally block restores it even when the command throws, so
		// later logging does not keep appending to this buffer.
		Action<string> log = EngineHost.Log ?? Console.WriteLine;
		EngineHost.Log = s => { output.AppendLine(s); log(s); };
		try
		{
			Execute((line ?? "").Trim());
		}
		catch (Exception e)
		{
			// Methods invoked through reflection by "call" wrap their exceptions in
			// TargetInvocationException; unwrapping prints the script's own message. Any failure
			// becomes a printed "error:" line instead of leaving Run.
			Print("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
		}
		finally
		{
			EngineHost.Log = log;
		}
		return output.ToString();
	}

	void Print(string s)
	{
		EngineHost.Log(s);
	}

	void Execute(string line)
	{
		if (line.Length == 0)
		{
			return;
		}
		// Splits at the first space only. The rest is kept whole for commands taking one path or
		// file name, which may hold spaces, and tokenized for commands taking several arguments.
		string[] parts = line.Split(new[] { ' ' }, 2);
		string rest = parts.Length > 1 ? parts[1].Trim() : "";
		List<string> args = Tokens(rest);
		switch (parts[0].ToLowerInvariant())
		{
			case "scene": LoadScene(rest); break;
			// A non-number throws here; Run catches it and prints it as an error.
			case "frames": Frames(int.Parse(rest)); break;
			case "wait": Wait(); break;
			case "call": Call(args); break;
			case "click": Click(Resolve(rest)); break;
			// The first token is the path, and the text is everything after the first space of
			// rest, so inner spaces survive. Example: rest `Panel/Name "a b"` gives args[0]
			// "Panel/Name" and text `"a b"`, which TypeText strips to a b. A path alone gives "".
			case "type": TypeText(args[0], parts.Length > 1 && rest.Length > args[0].Length ? rest.Substring(rest.IndexOf(' ') + 1) : ""); break;
			case "pointer": Pointer(args); break;
			case "touch": Touch(args); break;
			case "key": Key(rest); break;
			case "pick": Pick(rest); break;
			case "dump": Dump(rest); break;
			case "save": Save(Resolve(args[0]), args[1]); break;
			case "quit": Quit = true; break;
			default: Print("unknown command: " + parts[0]); break;
		}
	}

	/// <summary>
	/// Splits on spaces outside double quotes; the quote characters toggle and are dropped. Runs of
	/// spaces make no empty tokens, but `""` still yields an empty token because the quote creates
	/// the builder. Example: `a "b c" ""` gives a, "b c" and "".
	/// </summary>
	static List<string> Tokens(string s)
	{
		List<string> list = new List<string>();
		StringBuilder cur = null;
		bool quoted = false;
		foreach (char ch in s)
		{
			if (ch == '"')
			{
				quoted = !quoted;
				cur = cur ?? new StringBuilder();
			}
			else if (ch == ' ' && !quoted)
			{
				if (cur != null)
				{
					list.Add(cur.ToString());
				}
				cur = null;
			}
			else
			{
				(cur = cur ?? new StringBuilder()).Append(ch);
			}
		}
		if (cur != null)
		{
			list.Add(cur.ToString());
		}
		return list;
	}

	// ------------------------------------------------------------------ frames and scenes

	/// <summary>
	/// Runs n frames; while web requests are in flight they run at the device's pace (30 a second),
	/// so that replies arrive in the frames they would on a phone.
	/// </summary>
	public static void Frames(int n)
	{
		// The clock measures real time since the previous frame. Only while a request is pending
		// does a frame wait until Time.deltaTime has passed (about 33 ms at a deltaTime of 1/30);
		// otherwise frames run at once.
		Stopwatch clock = Stopwatch.StartNew();
		for (int i = 0; i < n; i++)
		{
			while (WWW.PendingCount > 0 && clock.ElapsedMilliseconds < 1000 * Time.deltaTime)
			{
				Thread.Sleep(1);
			}
			clock.Restart();
			EngineHost.Frame();
		}
	}

	void LoadScene(string name)
	{
		// The match is case-insensitive, and the position in Scenes.Names is the index given to
		// SceneManager.LoadScene.
		int index = Scenes.Names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
		if (index < 0)
		{
			Print("no scene " + name + " (" + string.Join(", ", Scenes.Names) + ")");
			return;
		}
		SceneManager.LoadScene(index);
		// the kept simulation screen shows only in its own scene, as SceneChanger arranges
		if (UISimulation.control != null)
		{
			UISimulation.control.gameObject.SetActive(index == (int)SceneChanger.SCENE.SIMULATION);
		}
		// This relies on the SCENE enum values matching scene indices; only scenes up to
		// CHOOSESERVER in that order update _curScene.
		if (index <= (int)SceneChanger.SCENE.CHOOSESERVER)
		{
			SceneChanger._curScene = (SceneChanger.SCENE)index;
		}
		// One frame lets the new scene's startup code run before the command returns.
		EngineHost.Frame();
		Print("scene " + Scenes.Names[index] + " (" + index + ")");
	}

	/// <summary>
	/// Runs frames until no web request has been pending for five frames (at most WaitLimit frames).
	/// While requests are in flight, the next frame waits (up to 10 s) until one of them ends.
	/// </summary>
	public static int WaitFrames()
	{
		int n = 0;
		// quiet counts consecutive frames that end with nothing pending, and any pending request
		// resets it. With nothing pending at all, exactly 5 frames run and 5 is returned.
		for (int quiet = 0; n < WaitLimit && quiet < 5; n++)
		{
			int pending = WWW.PendingCount;
			Stopwatch clock = Stopwatch.StartNew();
			// The wait ends as soon as the pending count changes, whether a request finished or a
			// new one started. Each frame waits at most 10 s.
			while (pending > 0 && WWW.PendingCount == pending && clock.ElapsedMilliseconds < 10000)
			{
				Thread.Sleep(1);
			}
			EngineHost.Frame();
			quiet = WWW.PendingCount == 0 ? quiet + 1 : 0;
		}
		return n;
	}

	void Wait()
	{
		int n = WaitFrames();
		Print("waited " + n + " frames" + (WWW.PendingCount > 0 ? ", " + WWW.PendingCount + " requests still pending" : ""));
	}

	// ------------------------------------------------------------------ calls

	static Type FindType(string name)
	{
		// The scripts assembly is searched first, by full name. After that every loaded assembly
		// is searched by simple or full name, and the first match in enumeration order wins.
		Type found = Kit.Scripts.GetType(name);
		if (found != null)
		{
			return found;
		}
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
		{
			foreach (Type t in a.GetTypes())
			{
				if (t.Name == name || t.FullName == name)
				{
					return t;
				}
			}
		}
		return null;
	}

	void Call(List<string> args)
	{
		string spec = args[0];
		// LastIndexOf lets namespaced types work: "A.B.Go" gives type "A.B" and method "Go". With
		// no dot, or a leading dot, the answer is "no type".
		int dot = spec.LastIndexOf('.');
		Type type = dot > 0 ? FindType(spec.Substring(0, dot)) : null;
		if (type == null)
		{
			Print("no type " + spec);
			return;
		}
		string name = spec.Substring(dot + 1);
		object target = null;
		// For a component, the target is the active instance FindObjectOfType returns. For any
		// other type, a public static parameterless Instance method or property serves as the
		// target. When neither yields one, only static methods can match.
		if (typeof(Component).IsAssignableFrom(type))
		{
			target = Object.FindObjectOfType(type);
		}
		else
		{
			MethodInfo instance = type.GetMethod("Instance", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
			PropertyInfo property = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
			target = instance != null ? instance.Invoke(null, null) : property != null ? property.GetValue(null) : null;
		}
		string[] given = args.GetRange(1, args.Count - 1).ToArray();
		// Overloads are tried in reflection order, and the first whose parameters accept the given
		// strings is invoked.
		foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
		{
			if (m.Name != name || (!m.IsStatic && target == null))
			{
				continue;
			}
			object[] values;
			if (!Convert(m.GetParameters(), given, out values))
			{
				continue;
			}
			object result = m.Invoke(m.IsStatic ? null : target, values);
			Print("called " + type.Name + "." + name + (m.ReturnType != typeof(void) ? " -> " + Describe(result) : ""));
			// One frame after the call lets effects that wait for the next update show before the
			// command returns.
			EngineHost.Frame();
			return;
		}
		// The message separates two failures: no active instance of a component type, and no
		// overload that takes these arguments.
		Print(target == null && typeof(Component).IsAssignableFrom(type) ? "no active " + type.Name : "no " + type.Name + "." + name + " taking (" + string.Join(", ", given) + ")");
	}

	bool Convert(ParameterInfo[] ps, string[] given, out object[] values)
	{
		values = new object[ps.Length];
		// More strings than parameters rejects the overload. Fewer are allowed when every missing
		// parameter has a default value.
		if (given.Length > ps.Length)
		{
			return false;
		}
		for (int i = 0; i < ps.Length; i++)
		{
			if (i >= given.Length)
			{
				if (!ps[i].HasDefaultValue)
				{
					return false;
				}
				values[i] = ps[i].DefaultValue;
				continue;
			}
			try
			{
				// A failed conversion only means this overload does not fit, so the search moves
				// on to the next one.
				values[i] = Parse(ps[i].ParameterType, given[i]);
			}
			catch (Exception)
			{
				return false;
			}
		}
		return true;
	}

	object Parse(Type t, string s)
	{
		if (t == typeof(bool))
		{
			return bool.Parse(s);
		}
		// The invariant culture makes "1.5" always read with a dot decimal, whatever the machine's
		// locale.
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	static string Describe(object o)
	{
		if (o == null)
		{
			return "null";
		}
		if (o is Object uo)
		{
			// A destroyed Unity object compares equal to null, so it prints "null" rather than
			// reading its name.
			return uo == null ? "null" : uo.name;
		}
		if (o is System.Collections.ICollection c)
		{
			// Collections show their type and count, for example List`1[3].
			return o.GetType().Name + "[" + c.Count + "]";
		}
		return System.Convert.ToString(o, CultureInfo.InvariantCulture);
	}

	// ------------------------------------------------------------------ screen input

	void Click(GameObject go)
	{
		// A tap on the device would be refused in these cases: inactive, not interactable, or
		// nothing handling clicks. Each case prints why and runs no frame.
		if (!go.activeInHierarchy)
		{
			Print(go.name + " is not active");
			return;
		}
		Selectable sel = go.GetComponent<Selectable>();
		if (sel != null && !sel.interactable)
		{
			Print(go.name + " is not interactable");
			return;
		}
		if (!ExecuteEvents.CanHandleEvent<IPointerClickHandler>(go))
		{
			Print(go.name + " has no button or toggle");
			return;
		}
		EventSystem.current.Click(go);
		// The toggle is read after the click, so the printed [on] or [off] is the new state.
		Print("clicked " + go.name + (go.GetComponent<Toggle>() != null ? (go.GetComponent<Toggle>().isOn ? " [on]" : " [off]") : ""));
		EngineHost.Frame();
	}

	void TypeText(string path, string text)
	{
		// Only quotes around the whole text are removed. The length check keeps a lone `"` as
		// typed.
		if (text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\""))
		{
			text = text.Substring(1, text.Length - 2);
		}
		GameObject go = Resolve(path);
		InputField input = go.GetComponent<InputField>();
		if (input == null)
		{
			Print(go.name + " has no input field");
			return;
		}
		if (!input.TypeText(text))
		{
			Print(go.name + " can't be edited");
			return;
		}
		Print("typed \"" + text + "\" into " + go.name);
		EngineHost.Frame();
	}

	void Pointer(List<string> args)
	{
		Vector2 at = new Vector2(float.Parse(args[1], CultureInfo.InvariantCulture), float.Parse(args[2], CultureInfo.InvariantCulture));
		GameObject target = args.Count > 3 ? Resolve(args[3]) : null;
		EventSystem es = EventSystem.current;
		// what the pointer meets, before the frame moves anything
		GameObject over = target ?? es.ObjectAt(at);
		switch (args[0].ToLowerInvariant())
		{
			case "down":
				// SetMouse keeps the polled mouse state matching the event: down and drag hold the
				// button, and up releases it.
				Input.SetMouse(at, true);
				es.PointerDown(at, target);
				break;
			case "drag":
				Input.SetMouse(at, true);
				es.PointerDrag(at);
				break;
			case "up":
				Input.SetMouse(at, false);
				es.PointerUp(at, target);
				break;
			default:
				Print("pointer down|drag|up X Y [PATH]");
				return;
		}
		EngineHost.Frame();
		Print("pointer " + args[0] + " " + at.x + "," + at.y + (over != null ? " on " + PathOf(over) : ""));
	}

	/// <summary>One frame of two touches: the first at X1,Y1 held still, the second at X2,Y2 having moved by DX,DY.</summary>
	void Touch(List<string> args)
	{
		// Six numbers are expected: X1 Y1 X2 Y2 DX DY. Fewer makes the indexing below throw, and
		// Run prints the error.
		float[] v = args.ConvertAll(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
		UnityEngine.Touch held = new UnityEngine.Touch { fingerId = 0, position = new Vector2(v[0], v[1]), phase = TouchPhase.Stationary };
		UnityEngine.Touch moved = new UnityEngine.Touch { fingerId = 1, position = new Vector2(v[2], v[3]), deltaPosition = new Vector2(v[4], v[5]), phase = TouchPhase.Moved };
		Input.SetTouches(held, moved);
		EngineHost.Frame();
		// The touches are cleared after their one frame, so later frames see no finger.
		Input.SetTouches();
		Print("touch " + string.Join(" ", args));
	}

	void Key(string names)
	{
		// "LeftControl+Z" presses both keys, each name parsed case-insensitively as a KeyCode,
		// before a single frame, so they count as pressed together.
		foreach (string name in names.Split('+'))
		{
			Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name.Trim(), true));
		}
		EngineHost.Frame();
		Print("key " + names);
	}

	void Pick(string file)
	{
		string full = Path.GetFullPath(file);
		if (!File.Exists(full))
		{
			Print("no file " + full);
			return;
		}
		// The path is given both to the scenes' test picture and to the file picker's result. No
		// frame runs; scripts see the file when they next read either one.
		Kit.TestPicturePath = full;
		EngineHost.PickedFile = full;
		Print("picked " + full);
	}

	// ------------------------------------------------------------------ looking

	static List<GameObject> Roots()
	{
		List<GameObject> roots = new List<GameObject>();
		// Each parentless transform is collected once, including roots kept across scenes.
		// FindObjectsOfType skips inactive objects, so inactive roots cannot be resolved from
		// here.
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
		{
			if (t.parent == null && !roots.Contains(t.gameObject))
			{
				roots.Add(t.gameObject);
			}
		}
		return roots;
	}

	public GameObject Resolve(string path)
	{
		string[] segs = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		if (segs.Length == 0)
		{
			throw new ArgumentException("empty path");
		}
		List<Transform> roots = Roots().ConvertAll(g => g.transform);
		// The first segment is tried as a root name. When no root matches, resolving starts at the
		// object tagged "Canvas" with segment 0 as its child, so "Panel/Ok" means Canvas/Panel/Ok.
		Transform cur = Match(roots, segs[0]);
		int i = 1;
		if (cur == null)
		{
			GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
			cur = canvas != null ? canvas.transform : null;
			i = 0;
		}
		for (; i < segs.Length && cur != null; i++)
		{
			List<Transform> children = new List<Transform>();
			foreach (Transform c in cur)
			{
				children.Add(c);
			}
			Transform next = Match(children, segs[i]);
			if (next == null)
			{
				throw new ArgumentException("no " + segs[i] + " under " + PathOf(cur.gameObject));
			}
			cur = next;
		}
		// cur can only be null here when the fallback found no Canvas-tagged object.
		if (cur == null)
		{
			throw new ArgumentException("no " + path);
		}
		return cur.gameObject;
	}

	static Transform Match(List<Transform> list, string seg)
	{
		int index = 0;
		int open = seg.LastIndexOf('[');
		// "Item[2]" becomes name Item with index 2. open > 0 keeps "[2]" alone as a literal name,
		// and a non-number inside the brackets leaves the segment whole.
		if (open > 0 && seg.EndsWith("]") && int.TryParse(seg.Substring(open + 1, seg.Length - open - 2), out index))
		{
			seg = seg.Substring(0, open);
		}
		// The exact name is tried across all siblings before the "(Clone)" form. The index counts
		// only siblings carrying the name being tried.
		foreach (string name in new[] { seg, seg + "(Clone)" })
		{
			int n = 0;
			foreach (Transform t in list)
			{
				if (t != null && t.name == name && n++ == index)
				{
					return t;
				}
			}
		}
		return null;
	}

	static string PathOf(GameObject go)
	{
		string path = go.name;
		// Builds the full path up to the root, in the form Resolve reads back, though same-named
		// siblings still need [n].
		for (Transform t = go.transform.parent; t != null; t = t.parent)
		{
			path = t.name + "/" + path;
		}
		return path;
	}

	/// <summary>Prints the active objects under PATH (all roots when none) and the message box shown.</summary>
	void Dump(string path)
	{
		if (path.Length > 0)
		{
			DumpTree(Resolve(path), 0);
		}
		else
		{
			foreach (GameObject root in Roots())
			{
				DumpTree(root, 0);
			}
		}
		// For each MessageBox script whose box is showing, one line reports the text, the visible
		// buttons and where it sits. Fields are read by name, since the type is looked up at run
		// time.
		foreach (Object o in Object.FindObjectsOfType(Kit.T("MessageBox")))
		{
			GameObject box = (GameObject)Kit.Get(o, "messageBoxObject");
			if (box != null && box.activeInHierarchy)
			{
				string buttons = "";
				foreach (string b in new[] { "yesButton", "noButton", "okButton", "cancelButton" })
				{
					Button button = (Button)Kit.Get(o, b);
					// "yesButton" prints as "yes"; buttons that are hidden are left out.
					buttons += button != null && button.gameObject.activeInHierarchy ? " " + b.Replace("Button", "") : "";
				}
				Print("message: \"" + OneLine(((Text)Kit.Get(o, "textContent")).text) + "\" [" + buttons.Trim() + "] at " + PathOf(((Component)o).gameObject));
			}
		}
	}

	void DumpTree(GameObject go, int depth)
	{
		// An inactive object hides its whole subtree from the dump.
		if (!go.activeInHierarchy)
		{
			return;
		}
		Print(new string(' ', depth * 2) + go.name + Details(go));
		foreach (Transform child in go.transform)
		{
			DumpTree(child.gameObject, depth + 1);
		}
	}

	static string OneLine(string s)
	{
		// Line breaks become a literal \n so each object stays on one dump line.
		return (s ?? "").Replace("\r", "").Replace("\n", "\\n");
	}

	static string Size(Texture t)
	{
		return t == null ? "none" : t.width + "x" + t.height;
	}

	static string Details(GameObject go)
	{
		StringBuilder sb = new StringBuilder();
		InputField input = go.GetComponent<InputField>();
		if (input != null)
		{
			sb.Append(" [input \"" + OneLine(input.text) + "\"]");
		}
		Text text = go.GetComponent<Text>();
		// The label inside an InputField is skipped, since the field's own [input] entry already
		// shows its text.
		if (text != null && (go.transform.parent == null || go.transform.parent.GetComponent<InputField>() == null))
		{
			sb.Append(" \"" + OneLine(text.text) + "\"");
		}
		Image image = go.GetComponent<Image>();
		if (image != null && image.sprite != null)
		{
			sb.Append(" [image " + Size(image.sprite.texture) + "]");
		}
		RawImage raw = go.GetComponent<RawImage>();
		if (raw != null)
		{
			sb.Append(" [raw " + Size(raw.texture) + "]");
		}
		Toggle toggle = go.GetComponent<Toggle>();
		if (toggle != null)
		{
			sb.Append(toggle.isOn ? " [on]" : " [off]");
		}
		Button button = go.GetComponent<Button>();
		if (button != null)
		{
			sb.Append(button.interactable ? " [button]" : " [button disabled]");
		}
		Slider slider = go.GetComponent<Slider>();
		if (slider != null)
		{
			sb.Append(" [slider " + slider.value.ToString(CultureInfo.InvariantCulture) + "]");
		}
		UnityEngine.UI.Extensions.UILineRenderer line = go.GetComponent<UnityEngine.UI.Extensions.UILineRenderer>();
		if (line != null)
		{
			sb.Append(" [line " + (line.Points == null ? 0 : line.Points.Length) + " points]");
		}
		// Only non-UI objects get a world position; UI objects use RectTransforms.
		if (!(go.transform is RectTransform))
		{
			Vector3 p = go.transform.position;
			sb.Append(string.Format(CultureInfo.InvariantCulture, " @({0:0.###}, {1:0.###}, {2:0.###})", p.x, p.y, p.z));
		}
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
		Renderer renderer = go.GetComponent<Renderer>();
		// A sprite renderer shows its sprite. Any other renderer shows its material's main
		// texture.
		if (sprite != null && sprite.sprite != null)
		{
			sb.Append(" [sprite " + Size(sprite.sprite.texture) + "]");
		}
		else if (renderer != null && !(renderer is SpriteRenderer))
		{
			sb.Append(" [renderer " + Size(renderer.material.mainTexture) + "]");
		}
		return sb.ToString();
	}

	/// <summary>Writes the texture shown at go (Image sprite, RawImage, renderer) to a PNG file.</summary>
	void Save(GameObject go, string file)
	{
		Texture tex = null;
		// The sources are checked in this order: Image sprite, then RawImage, then renderer
		// material. An Image with no sprite falls through, but a RawImage with no texture ends in
		// "no picture".
		if (go.GetComponent<Image>() != null && go.GetComponent<Image>().sprite != null)
		{
			tex = go.GetComponent<Image>().sprite.texture;
		}
		else if (go.GetComponent<RawImage>() != null)
		{
			tex = go.GetComponent<RawImage>().texture;
		}
		else if (go.GetComponent<Renderer>() != null)
		{
			tex = go.GetComponent<Renderer>().material.mainTexture;
		}
		Texture2D tex2d = tex as Texture2D;
		// Only a Texture2D can be encoded as PNG; any other texture kind is reported as no
		// picture.
		if (tex2d == null)
		{
			Print("no picture at " + PathOf(go));
			return;
		}
		string full = Path.GetFullPath(file);
		// An existing file at this path is overwritten.
		File.WriteAllBytes(full, tex2d.EncodeToPNG());
		Print("saved " + Size(tex2d) + " to " + full);
	}
}
