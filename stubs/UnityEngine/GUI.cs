// A plain stand-in for the Unity engine: the immediate-mode GUI (GUI, GUIUtility, GUIStyle,
// GUIContent, GUISkin) and TouchScreenKeyboard. Nothing is rendered: each control records what it
// drew and where on screen, and the host clicks and types through GUI.ClickAt, Click and Type.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>One control drawn in a pass: its kind, text, screen rect and, for toggles, its value.</summary>
		public class Record
		{
			public string kind, text;
			public Rect rect;
			public bool on;
			internal Rect clip;   // the screen rect of the enclosing groups and scroll views
			internal int index;   // its place in the pass
		}

		// One enclosing group or scroll view: where its contents start and what of it shows,
		// both in GUI space before the matrix.
		struct Frame { public Vector2 origin; public Rect clip; }

		static readonly Rect everywhere = new Rect(-1e9f, -1e9f, 2e9f, 2e9f);
		static List<Record> current = new List<Record>();
		static readonly List<Frame> frames = new List<Frame>();
		static bool clickPending;
		static Vector2 clickPoint;
		static int targetIndex = -1;
		static string targetKind, targetText;
		static bool clickUsed;
		static string typed;
		static string nextName;
		static string focusName;
		static int focusIndex = -1;
		static int textFieldCount;

		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();
		public static int depth { get; set; }

		/// <summary>The controls of the last completed pass, in the order they were drawn.</summary>
		public static List<Record> Drawn { get; private set; } = new List<Record>();

		/// <summary>A click at a point in GUI space (top-left origin, pixels), acted on by the next pass.</summary>
		public static void ClickAt(Vector2 guiPoint)
		{
			clickPending = true;
			clickPoint = guiPoint;
			targetIndex = -1;
			// Later controls sit on top: the last clickable one under the point wins.
			foreach (Record r in Drawn)
				if (Clickable(r.kind) && Hit(r.rect, r.clip, guiPoint)) { targetIndex = r.index; targetKind = r.kind; targetText = r.text; }
		}

		/// <summary>Clicks the last clickable control of the last pass that drew this text (else a label, box or texture). False if none.</summary>
		public static bool Click(string text)
		{
			Record found = null;
			foreach (Record r in Drawn) if (Clickable(r.kind) && r.text == text && Visible(r) != null) found = r;
			if (found == null) foreach (Record r in Drawn) if (r.text == text && Visible(r) != null) found = r;
			if (found == null) return false;
			ClickAt(Visible(found).Value.center);
			return true;
		}

		/// <summary>Types text into the focused TextField in the next pass, and into the open TouchScreenKeyboard.</summary>
		public static void Type(string text)
		{
			typed = text ?? "";
			TouchScreenKeyboard k = TouchScreenKeyboard.open;
			if (k != null && k.active) k.Finish(typed);
		}

		internal static void BeginPass()
		{
			current = new List<Record>();
			matrix = Matrix4x4.identity;
			color = Color.white;
			frames.Clear();
			clickUsed = false;
			textFieldCount = 0;
			nextName = null;
		}

		internal static void EndPass()
		{
			Drawn = current;
			clickPending = false;
			typed = null;
			frames.Clear();
		}

		internal static void Reset()
		{
			current = new List<Record>();
			Drawn = new List<Record>();
			frames.Clear();
			matrix = Matrix4x4.identity;
			color = Color.white;
			skin = new GUISkin();
			depth = 0;
			clickPending = false;
			clickUsed = false;
			targetIndex = -1;
			typed = null;
			nextName = null;
			focusName = null;
			focusIndex = -1;
			textFieldCount = 0;
			TouchScreenKeyboard.open = null;
		}

		public static void Label(Rect position, string text) { Add("Label", text, position); }
		public static void Label(Rect position, string text, GUIStyle style) { Add("Label", text, position); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Add("Label", Text(content), position); }
		public static void DrawTexture(Rect position, Texture image) { Add("Texture", image != null ? image.name : "", position); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Add("Box", Text(content), position); }

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return Add("Button", Text(content), position) != null;
		}

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(text, position, value); }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) { return Toggle(Text(content), position, value); }

		static bool Toggle(string text, Rect position, bool value)
		{
			if (Add("Toggle", text, position) != null) value = !value;
			Last.on = value;
			return value;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			string name = nextName;
			int index = textFieldCount++;
			Record clicked = Add("TextField", text ?? "", position);
			if (clicked != null) { focusName = name; focusIndex = name == null ? index : -1; }
			bool focused = name != null ? name == focusName : focusName == null && index == focusIndex;
			if (focused && typed != null)
			{
				text = maxLength > 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
				Last.text = text;
			}
			return text;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return Slider("HorizontalSlider", position, value, leftValue, rightValue, true);
		}

		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
		{
			return Slider("VerticalSlider", position, value, topValue, bottomValue, false);
		}

		// The value at the clicked point, linear along the slider's screen rect from start to end.
		static float Slider(string kind, Rect position, float value, float start, float end, bool horizontal)
		{
			string text = Number(value);
			Record r = Add(kind, text, position);
			if (r != null)
			{
				float t = horizontal ? (clickPoint.x - r.rect.x) / r.rect.width : (clickPoint.y - r.rect.y) / r.rect.height;
				value = start + Mathf.Clamp(t, 0f, 1f) * (end - start);
				r.text = Number(value);
			}
			return value;
		}

		public static void BeginGroup(Rect position) { Push(position, Vector2.zero); }
		public static void EndGroup() { Pop(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			// As Unity's clip: the contents start at the view's corner, moved back by the scroll position.
			Push(position, new Vector2(-scrollPosition.x - viewRect.x, -scrollPosition.y - viewRect.y));
			return scrollPosition;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			return BeginScrollView(position, scrollPosition, viewRect);
		}

		public static void EndScrollView() { Pop(); }

		public static void SetNextControlName(string name) { nextName = name; }

		public static void FocusControl(string name)
		{
			focusName = string.IsNullOrEmpty(name) ? null : name;
			focusIndex = -1;
		}

		// Where the contents of the innermost group start, in GUI space before the matrix.
		internal static Vector2 Origin { get { return frames.Count == 0 ? Vector2.zero : frames[frames.Count - 1].origin; } }

		static void Push(Rect position, Vector2 scroll)
		{
			Vector2 o = Origin;
			Rect abs = new Rect(position.x + o.x, position.y + o.y, position.width, position.height);
			Rect clip = frames.Count == 0 ? abs : Intersect(frames[frames.Count - 1].clip, abs);
			frames.Add(new Frame { origin = new Vector2(abs.x + scroll.x, abs.y + scroll.y), clip = clip });
		}

		static void Pop() { if (frames.Count > 0) frames.RemoveAt(frames.Count - 1); }

		// Records a control; returns its record when the pending click makes it act, else null.
		static Record Add(string kind, string text, Rect position)
		{
			nextName = null;
			Vector2 o = Origin;
			Record r = new Record
			{
				kind = kind,
				text = text ?? "",
				rect = ToScreen(new Rect(position.x + o.x, position.y + o.y, position.width, position.height)),
				clip = frames.Count == 0 ? everywhere : ToScreen(frames[frames.Count - 1].clip),
				index = current.Count,
			};
			current.Add(r);
			if (!clickPending || clickUsed || !Clickable(kind) || !Hit(r.rect, r.clip, clickPoint)) return null;
			if (targetIndex >= 0 && (kind != targetKind || (r.index != targetIndex && r.text != targetText))) return null;
			clickUsed = true;
			return r;
		}

		// The record just added, to note the value the control ends with.
		static Record Last { get { return current[current.Count - 1]; } }

		// The bounding box of the rect's corners mapped through GUI.matrix.
		static Rect ToScreen(Rect r)
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (Vector3 c in new[] { new Vector3(r.x, r.y, 0), new Vector3(r.x + r.width, r.y, 0), new Vector3(r.x, r.y + r.height, 0), new Vector3(r.x + r.width, r.y + r.height, 0) })
			{
				Vector3 p = matrix.MultiplyPoint(c);
				minX = Math.Min(minX, p.x); minY = Math.Min(minY, p.y); maxX = Math.Max(maxX, p.x); maxY = Math.Max(maxY, p.y);
			}
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
			float w = Math.Min(a.x + a.width, b.x + b.width) - x, h = Math.Min(a.y + a.height, b.y + b.height) - y;
			return new Rect(x, y, Math.Max(w, 0f), Math.Max(h, 0f));
		}

		static bool Hit(Rect rect, Rect clip, Vector2 p) { return rect.Contains(p) && clip.Contains(p); }

		// The part of a record that shows, or null when none does.
		static Rect? Visible(Record r)
		{
			Rect v = Intersect(r.rect, r.clip);
			return v.width > 0 && v.height > 0 ? v : (Rect?)null;
		}

		static bool Clickable(string kind)
		{
			return kind == "Button" || kind == "Toggle" || kind == "TextField" || kind == "HorizontalSlider" || kind == "VerticalSlider";
		}

		static string Text(GUIContent content) { return content != null ? content.text ?? "" : ""; }
		static string Number(float value) { return value.ToString(CultureInfo.InvariantCulture); }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector2 o = GUI.Origin;
			Vector3 p = new Vector3(pivotPoint.x + o.x, pivotPoint.y + o.y, 0f);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, angle), Vector3.one)
				* Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public ImagePosition imagePosition;
		public string name = "";
		public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
	}

	[Serializable]
	public class GUIContent
	{
		public string text = "";
		public Texture image;
	}

	// In Unity a GUISkin is an asset; here a plain class holding the styles the game reads.
	[Serializable]
	public class GUISkin
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
	}

	public enum TouchScreenKeyboardType { Default }

	/// <summary>The on-screen keyboard: one is open at a time; GUI.Type fills it and marks it done.</summary>
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard open;
		string typed;
		bool isDone;
		bool isActive = true;

		TouchScreenKeyboard(string text) { typed = text ?? ""; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection)
		{
			if (open != null) open.isActive = false;
			return open = new TouchScreenKeyboard(text);
		}

		public string text { get { return typed; } }
		public bool done { get { return isDone; } }
		public bool active
		{
			get { return isActive; }
			set { isActive = value; if (!value && open == this) open = null; }
		}

		internal void Finish(string text) { typed = text; isDone = true; }
	}
}
