// Stands in for Unity's UnityEngine immediate-mode GUI, Input and Screen; records what each frame draws (see Engine.Screen).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum TextClipping { Overflow, Clip }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum KeyCode { None = 0, Escape = 27, Space = 32, Z = 122 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public int fontSize;
		public bool wordWrap, richText;
		public TextClipping clipping;
		public RectOffset border = new RectOffset();
		public float fixedWidth, fixedHeight;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), textField = new GUIStyle(), toggle = new GUIStyle(), horizontalSlider = new GUIStyle();
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 640, while Unity reports the real window size.
		/// </summary>
		public static int width => 960;
		public static int height => 640;
	}

	public static class Input
	{
		internal static bool down, up, held, escapeUp;
		internal static Vector3 pos;
		public static Vector3 mousePosition => pos;
		/// <summary>
		/// Always zero, so touch input never arrives, unlike Unity, which counts the touches on the
		/// device.
		/// </summary>
		public static int touchCount => 0;
		public static Touch GetTouch(int i) => new Touch();
		public static bool GetMouseButtonDown(int b) => b == 0 && down;
		public static bool GetMouseButtonUp(int b) => b == 0 && up;
		public static bool GetMouseButton(int b) => b == 0 && held;
		public static bool GetKeyUp(KeyCode k) => k == KeyCode.Escape && escapeUp;
		/// <summary>
		/// Always false, and GetAxis always zero, whereas Unity reads the held keys and the input
		/// axes.
		/// </summary>
		public static bool GetKey(KeyCode k) => false;
		public static float GetAxis(string axis) => 0;
		internal static Vector2 ScreenPoint => new Vector2(pos.x, Screen.height - pos.y);
	}

	internal class GuiItem
	{
		public string kind, text;
		public Rect rect;
		public int index;
		public string Show() => kind == "button" ? "[" + index + "] " + (text == "" ? "(button)" : text) : kind == "label" ? text : "<" + kind + " " + index + ": " + text + ">";
	}

	internal class GuiFrame
	{
		public List<GuiItem> items = new List<GuiItem>(), buttons = new List<GuiItem>(), images = new List<GuiItem>();
		public int fields, sliders;
		public bool used;
	}

	public static class GUI
	{
		internal static GuiFrame rec = new GuiFrame();
		internal static Dictionary<int, string> typed = new Dictionary<int, string>();
		internal static Dictionary<int, float> setValues = new Dictionary<int, float>();
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset;
		static GUISkin defaultSkin = new GUISkin(), _skin = defaultSkin;
		public static int depth;
		public static Color color = Color.white, contentColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin { get => _skin; set => _skin = value ? value : defaultSkin; }

		internal static void Begin()
		{
			matrix = Matrix4x4.identity; color = contentColor = Color.white;
			_skin = defaultSkin; groups.Clear(); offset = Vector2.zero;
		}
		internal static Vector2 Offset => offset;
		internal static Rect ToScreen(Rect r)
		{
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (var p in new[] { new Vector2(r.x, r.y), new Vector2(r.x + r.width, r.y), new Vector2(r.x, r.y + r.height), new Vector2(r.x + r.width, r.y + r.height) })
			{
				var s = matrix.MultiplyPoint(p + offset);
				x0 = Math.Min(x0, s.x); y0 = Math.Min(y0, s.y); x1 = Math.Max(x1, s.x); y1 = Math.Max(y1, s.y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}
		static bool Same(Rect a, Rect b) => Math.Abs(a.x - b.x) < 0.5f && Math.Abs(a.y - b.y) < 0.5f && Math.Abs(a.width - b.width) < 0.5f && Math.Abs(a.height - b.height) < 0.5f;

		static void Text(Rect r, string text)
		{
			if (string.IsNullOrEmpty(text)) return;
			var last = rec.items.LastOrDefault();
			if (last != null && last.kind == "label" && last.text == text) return;
			rec.items.Add(new GuiItem { kind = "label", text = text, rect = ToScreen(r) });
		}
		static void Image(Rect r, Texture t)
		{
			if (t == null) return;
			var s = ToScreen(r);
			var b = rec.buttons.FirstOrDefault(x => x.text == "" && Same(x.rect, s));
			if (b != null && !string.IsNullOrEmpty(t.name)) b.text = t.name;
			rec.images.Add(new GuiItem { kind = "image", text = t.name, rect = s });
		}
		static bool Hit(Rect r, string text, bool repeat)
		{
			var b = new GuiItem { kind = "button", text = text ?? "", rect = ToScreen(r), index = rec.buttons.Count + 1 };
			rec.buttons.Add(b); rec.items.Add(b);
			if (rec.used || !(repeat ? Input.down || Input.held : Input.up) || !b.rect.Contains(Input.ScreenPoint)) return false;
			rec.used = true;
			return true;
		}

		public static void DrawTexture(Rect r, Texture t) => Image(r, t);
		public static void DrawTexture(Rect r, Texture t, ScaleMode m) => Image(r, t);
		public static void DrawTexture(Rect r, Texture t, ScaleMode m, bool alphaBlend, float aspect) => Image(r, t);
		public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect uv) => Image(r, t);
		public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect uv, bool alphaBlend) => Image(r, t);
		public static void Label(Rect r, string text) => Text(r, text);
		public static void Label(Rect r, string text, GUIStyle style) => Text(r, text);
		public static void Box(Rect r, string text) => Text(r, text);
		public static void Box(Rect r, string text, GUIStyle style) => Text(r, text);
		public static bool Button(Rect r, string text) => Hit(r, text, false);
		/// <summary>
		/// The style is ignored here, so the rectangle alone decides hits, and nothing about the
		/// button's look is kept.
		/// </summary>
		public static bool Button(Rect r, string text, GUIStyle style) => Hit(r, text, false);
		public static bool RepeatButton(Rect r, Texture t) { var h = Hit(r, "", true); Image(r, t); return h; }

		static string Field(string text, int max, char mask)
		{
			int n = ++rec.fields;
			// Text comes only from the console's type command for this field number, cut to max,
			// not from keyboard events as in Unity.
			if (typed.TryGetValue(n, out var t)) { typed.Remove(n); text = max > 0 && t.Length > max ? t.Substring(0, max) : t; }
			text = text ?? "";
			rec.items.Add(new GuiItem { kind = "field", index = n, text = mask == '\0' ? text : new string(mask, text.Length) });
			return text;
		}
		public static string TextField(Rect r, string text, int max) => Field(text, max, '\0');
		public static string PasswordField(Rect r, string text, char mask, int max) => Field(text, max, mask);
		public static float HorizontalSlider(Rect r, float value, float left, float right)
		{
			int n = ++rec.sliders;
			if (setValues.TryGetValue(n, out var v)) { setValues.Remove(n); value = Mathf.Clamp(v, Math.Min(left, right), Math.Max(left, right)); }
			rec.items.Add(new GuiItem { kind = "slider", index = n, text = value.ToString("0.###"), rect = ToScreen(r) });
			return value;
		}
		public static float HorizontalSlider(Rect r, float value, float left, float right, GUIStyle slider, GUIStyle thumb) => HorizontalSlider(r, value, left, right);

		/// <summary>
		/// Only shifts later rectangles by the group's corner; unlike Unity, nothing drawn outside
		/// the group is clipped.
		/// </summary>
		public static void BeginGroup(Rect r) { groups.Push(offset); offset += new Vector2(r.x, r.y); }
		public static void BeginGroup(Rect r, Texture t) { Image(r, t); BeginGroup(r); }
		public static void BeginGroup(Rect r, string text, GUIStyle style) { Text(r, text); BeginGroup(r); }
		public static void EndGroup() { if (groups.Count > 0) offset = groups.Pop(); }
	}

	public static class GUIUtility
	{
		static void Around(Quaternion q, Vector3 s, Vector2 pivot)
		{
			Vector3 p = pivot + GUI.Offset;
			GUI.matrix = Matrix4x4.TRS(p, q, s) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot) => Around(Quaternion.identity, new Vector3(scale.x, scale.y, 1), pivot);
		public static void RotateAroundPivot(float angle, Vector2 pivot) => Around(Quaternion.Euler(0, 0, angle), Vector3.one, pivot);
		public static Vector2 ScreenToGUIPoint(Vector2 p) => (Vector2)GUI.matrix.inverse.MultiplyPoint(p) - GUI.Offset;
	}
}
