// Stand-in for the Unity engine (not rebuilt): immediate-mode GUI, text only; controls are recorded and the host's clicks and text are pending until drawn.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class GUIControl
	{
		public string kind;
		public string text;
		public int number;
	}

	public static class GUI
	{
		static GUISkin currentSkin, defaultSkin;
		static int buttons;
		static string clickText, typedText;
		static int clickNumber;

		public static List<GUIControl> controls = new List<GUIControl>();
		public static List<GUIControl> lastFrame = new List<GUIControl>();

		public static GUISkin skin { get { return currentSkin ?? (defaultSkin ?? (defaultSkin = new GUISkin())); } set { currentSkin = value; } }
		/// <summary>
		/// Both setters are ignored here; in Unity, matrix transforms and contentColor tints the
		/// GUI drawing that follows.
		/// </summary>
		public static Matrix4x4 matrix { set { } }
		public static Color contentColor { set { } }

		// Host API.
		public static void Click(string text) { clickText = text; }
		public static void ClickNumber(int n) { clickNumber = n; }
		public static void Type(string text) { typedText = text; }
		public static bool pending { get { return clickText != null || clickNumber > 0 || typedText != null; } }
		public static void ClearPending() { clickText = null; clickNumber = 0; typedText = null; }

		internal static void Reset()
		{
			ClearPending();
			controls = new List<GUIControl>();
			lastFrame = new List<GUIControl>();
			currentSkin = defaultSkin = null;
		}
		internal static void BeginFrame() { controls = new List<GUIControl>(); buttons = 0; BeginCall(); }
		internal static void EndFrame() { lastFrame = controls; }
		// Like Unity, every OnGUI call starts with the default skin.
		internal static void BeginCall() { currentSkin = null; }

		static void Record(string kind, string text, int number = 0) { controls.Add(new GUIControl { kind = kind, text = text ?? "", number = number }); }
		static string Name(Texture t) { return t == null ? "" : t.name; }
		static string Number(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }

		public static void Label(Rect position, string text) { Record("Label", text); }
		public static void Box(Rect position, string text) { Record("Box", text); }
		public static bool Button(Rect position, Texture image) { return Press(Name(image)); }
		public static bool Button(Rect position, string text) { return Press(text); }
		/// <summary>
		/// Ignores the rectangle: a press is the host's matching text or button number here, not a
		/// mouse or touch inside position as in Unity.
		/// </summary>
		static bool Press(string text)
		{
			int n = ++buttons;
			Record("Button", text, n);
			if (clickText != null && clickText == text) { clickText = null; return true; }
			if (clickNumber == n) { clickNumber = 0; return true; }
			return false;
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, -1); }
		public static string TextField(Rect position, string text, int maxLength)
		{
			if (typedText != null)
			{
				text = maxLength >= 0 && typedText.Length > maxLength ? typedText.Substring(0, maxLength) : typedText;
				typedText = null;
			}
			Record("TextField", text);
			return text;
		}

		public static void DrawTexture(Rect position, Texture image) { Record("Texture", Name(image)); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }

		/// <summary>
		/// Sliders and scrollbars return the value unchanged here; Unity lets the user drag them.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { Record("Slider", Number(value)); return value; }
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) { Record("Scrollbar", Number(value)); return value; }

		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		/// <summary>
		/// Returns the scroll position unchanged and clips nothing; Unity scrolls it on user input
		/// and clips the content to position.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), box = new GUIStyle(), button = new GUIStyle(), toggle = new GUIStyle(), textField = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle(), horizontalScrollbar = new GUIStyle();
		public Font font = new Font();
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public bool wordWrap;
		public RectOffset padding = new RectOffset();
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public float fixedWidth, fixedHeight;
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class RectOffset
	{
		public int left;
	}

	public class Font : Object
	{
		public void RequestCharactersInTexture(string characters, int size) { }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
		{
			// Every character advances 0.6 times the size here, e.g. 12 for size 20; Unity takes
			// each advance from the font's glyphs.
			info = new CharacterInfo { advance = (int)(size * 0.6f) };
			return true;
		}
	}

	public struct CharacterInfo
	{
		public int advance;
	}

	public enum TextAnchor { UpperCenter, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
}
