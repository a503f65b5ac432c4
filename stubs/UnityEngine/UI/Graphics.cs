// Stand-in for Unity's UI graphics (UnityEngine.UI.Graphic, MaskableGraphic, Image, RawImage, Text, TextGenerator; UnityEngine.Font, TextAnchor): state only, nothing drawn; text lines and sizes measured plainly.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Unity's UI graphics kept as state only, with nothing drawn; text lines come from a fixed
	/// character width rather than font glyphs.
	/// </summary>
	public enum TextAnchor { MiddleLeft = 3 }

	public class Font : Object
	{
	}

	/// <summary>
	/// Empty, unlike Unity's UILineInfo with start index, height, top and leading; only the line
	/// count matters.
	/// </summary>
	public struct UILineInfo
	{
	}

	/// <summary>Lines of a Text laid out plainly: each character fontSize/2 wide, wrapped at spaces within the rect width.</summary>
	public sealed class TextGenerator
	{
		internal UI.Text owner;

		/// <summary>
		/// Remeasured on each read, unlike Unity, which fills lines when it generates text.
		/// </summary>
		public IList<UILineInfo> lines { get { return owner == null ? new List<UILineInfo>() : owner.Layout(owner.text, owner.rectTransform.rect.width); } }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static readonly List<Graphic> s_Enabled = new List<Graphic>();

		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		protected override void OnEnable()
		{
			s_Enabled.Remove(this);
			s_Enabled.Add(this);
		}

		protected override void OnDisable()
		{
			s_Enabled.Remove(this);
		}

		/// <summary>The raycast-target graphics under a screen point, topmost (drawn last) first.</summary>
		internal static List<RaycastResult> RaycastAt(Vector2 position)
		{
			s_Enabled.RemoveAll(g => g == null);
			List<KeyValuePair<List<int>, RaycastResult>> hits = new List<KeyValuePair<List<int>, RaycastResult>>();
			foreach (Graphic g in s_Enabled.ToArray())
			{
				if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null)
					continue;
				if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, position))
					continue;
				List<int> key = new List<int> { Engine.RootIndex(g.transform.root.gameObject) };
				List<int> path = new List<int>();
				for (Transform t = g.transform; t.parent != null; t = t.parent)
					path.Insert(0, t.GetSiblingIndex());
				key.AddRange(path);
				hits.Add(new KeyValuePair<List<int>, RaycastResult>(key, new RaycastResult { gameObject = g.gameObject }));
			}
			hits.Sort((a, b) => Compare(b.Key, a.Key));
			return hits.ConvertAll(h => h.Value);
		}

		static int Compare(List<int> a, List<int> b)
		{
			for (int i = 0; i < a.Count && i < b.Count; i++)
			{
				if (a[i] != b[i])
					return a[i].CompareTo(b[i]);
			}
			return a.Count.CompareTo(b.Count);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		/// <summary>
		/// Only Simple; Unity also has Sliced, Tiled and Filled.
		/// </summary>
		public enum Type { Simple }

		[SerializeField] Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Type type { get; set; }
		public bool preserveAspect { get; set; }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		[NonSerialized] TextGenerator m_Generator;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		/// <summary>
		/// Fixed at 1 with no setter, unlike Unity.
		/// </summary>
		public float lineSpacing { get; } = 1f;
		public TextAnchor alignment { get; set; }

		public TextGenerator cachedTextGenerator
		{
			get
			{
				if (m_Generator == null || m_Generator.owner != this)
					m_Generator = new TextGenerator { owner = this };
				return m_Generator;
			}
		}

		internal float PreferredHeightOf(string value)
		{
			return Layout(value, rectTransform.rect.width).Count * fontSize * 1.2f * lineSpacing;
		}

		/// <summary>Lines of value wrapped at spaces to width (no wrapping when the width is not positive); lines past the rect are kept.</summary>
		internal List<UILineInfo> Layout(string value, float width)
		{
			List<UILineInfo> lines = new List<UILineInfo>();
			value = value ?? "";
			float charWidth = Math.Max(1, fontSize) * 0.5f;
			int maxChars = width > 0f ? Math.Max(1, (int)(width / charWidth)) : int.MaxValue;
			foreach (string paragraph in value.Split('\n'))
			{
				int start = 0;
				while (paragraph.Length - start > maxChars)
				{
					lines.Add(new UILineInfo());
					int space = paragraph.LastIndexOf(' ', start + maxChars, maxChars + 1);
					start = space > start ? space + 1 : start + maxChars;
				}
				lines.Add(new UILineInfo());
			}
			return lines;
		}
	}
}
