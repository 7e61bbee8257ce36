// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, RectOffset). Nothing is
// rendered: each call of the drawn pass is kept in GUI.drawn (kind, screen rect after GUI.matrix,
// texture name, text, alpha), and a pending tap is taken by the first enabled Button that holds it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class DrawItem
	{
		public string kind, texture, text;
		public Rect rect;
		public float alpha;
		public override string ToString()
		{
			return string.Format("{0,-7} {1}{2}{3}{4}", kind, rect,
				texture == null ? "" : " tex=" + texture,
				string.IsNullOrEmpty(text) ? "" : " \"" + text.Replace("\n", "\\n") + "\"",
				alpha < 0.995f ? string.Format(" alpha={0:0.##}", alpha) : "");
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth;
		public static bool enabled = true;
		public static GUISkin skin;
		/// <summary>What the last frame drew.</summary>
		public static readonly List<DrawItem> drawn = new List<DrawItem>();
		internal static bool recording;

		internal static void Reset() { drawn.Clear(); BeginScript(); }
		/// <summary>Each script's OnGUI starts from the default state, as in Unity.</summary>
		internal static void BeginScript()
		{
			color = Color.white;
			matrix = Matrix4x4.identity;
			depth = 0;
			enabled = true;
			skin = null;
		}

		static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		static bool Control(string kind, Rect position, Texture texture, string text, bool clickable)
		{
			Rect screen = ToScreen(position);
			if (recording)
				drawn.Add(new DrawItem { kind = kind, rect = screen, texture = texture ? texture.name : null, text = text, alpha = color.a });
			else if (clickable && enabled && Engine.pendingTap.HasValue && screen.Contains(Engine.pendingTap.Value))
			{
				Engine.pendingTap = null;
				return true;
			}
			return false;
		}

		static Texture Background(GUIStyle style) { return style == null ? null : style.normal.background; }

		public static bool Button(Rect position, string text, GUIStyle style) { return Control("Button", position, Background(style), text, true); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Control("Button", position, image ?? Background(style), null, true); }
		public static bool Button(Rect position, Texture image) { return Control("Button", position, image, null, true); }
		public static void Box(Rect position, string text, GUIStyle style) { Control("Box", position, Background(style), text, false); }
		public static void Label(Rect position, string text, GUIStyle style) { Control("Label", position, null, text, false); }
		public static void DrawTexture(Rect position, Texture image) { Control("Texture", position, image, null, false); }

		/// <summary>Windows here sit at the screen's origin, so the function draws in screen space.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Control("Window", clientRect, Background(style), text, false);
			func(id);
			return clientRect;
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.white;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public TextAnchor alignment;
		public Font font;
		public RectOffset padding = new RectOffset();
		public bool wordWrap;
	}
}
