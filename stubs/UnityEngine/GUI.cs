// Stand-in for Unity's engine (UnityEngine): immediate-mode GUI that records what is drawn each frame and answers clicks.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine {
  public enum TextAnchor { UpperCenter = 1, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerCenter = 7, LowerRight }
  public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

  public class Font : Object { }

  public class GUIContent {
    public string text = "";
    public GUIContent(string text) { this.text = text; }
    public static GUIContent none => new GUIContent("");
  }

  public class GUIStyleState {
    public Color textColor = Color.black;
  }

  public class GUIStyle {
    public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
    public RectOffset padding = new RectOffset();
    public Font font;
    public int fontSize;
    public TextAnchor alignment;
    public bool wordWrap, richText = true;

    public GUIStyle() { }
    public GUIStyle(GUIStyle other) {
      normal = copy(other.normal); hover = copy(other.hover); active = copy(other.active); focused = copy(other.focused);
      padding = new RectOffset { top = other.padding.top };
      font = other.font; fontSize = other.fontSize; alignment = other.alignment;
      wordWrap = other.wordWrap; richText = other.richText;
    }
    static GUIStyleState copy(GUIStyleState s) => new GUIStyleState { textColor = s.textColor };

    public static GUIStyle none => new GUIStyle();
  }

  public class GUISkin : Object {
    public GUIStyle label = style("label"), button = style("button");
    static GUIStyle style(string name) => new GUIStyle { normal = { textColor = Color.white }, wordWrap = name == "label" };
  }

  public static class GUI {
    public delegate void WindowFunction(int id);
    public static Color color = Color.white;
    public static GUISkin skin = new GUISkin();
    static Vector2 offset;
    static readonly Stack<Vector2> groups = new Stack<Vector2>();

    internal static void reset() {
      color = Color.white;
      skin = new GUISkin();
      beginFrame();
    }
    internal static void beginFrame() { offset = Vector2.zero; groups.Clear(); }

    static Rect screenRect(Rect r) => new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);

    static Rect record(string kind, Rect rect, string text, Texture texture) {
      var r = screenRect(rect);
      Engine.drawn.Add(new Drawn { kind = kind, text = text, texture = texture == null ? null : texture.name, rect = r });
      return r;
    }

    static bool clicked(Rect screen) {
      if (Engine.clickPoint == null || !screen.Contains(Engine.clickPoint.Value)) return false;
      Engine.clickPoint = null;
      return true;
    }

    public static void Label(Rect position, string text) => record("Label", position, text, null);
    /// <summary>
    /// The style is ignored here, unlike Unity, which lays the text out with it; only the text and
    /// rect are recorded.
    /// </summary>
    public static void Label(Rect position, string text, GUIStyle style) => Label(position, text);

    public static bool Button(Rect position, GUIContent content, GUIStyle style) => clicked(record("Button", position, content.text, null));
    public static bool Button(Rect position, string text) => Button(position, new GUIContent(text), skin.button);

    public static void DrawTexture(Rect position, Texture image) => record("DrawTexture", position, null, image);
    public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => DrawTexture(position, image);

    public static void BeginGroup(Rect position) {
      groups.Push(offset);
      offset = new Vector2(offset.x + position.x, offset.y + position.y);
    }
    public static void EndGroup() { if (groups.Count > 0) offset = groups.Pop(); }

    /// <summary>
    /// Unity defers the window function until after the rest of OnGUI and draws windows on top;
    /// here func runs at once inside this call, offset by clientRect.
    /// </summary>
    public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
      record("Window", clientRect, text, null);
      BeginGroup(clientRect);
      try { func(id); } finally { EndGroup(); }
      return clientRect;
    }
  }
}
