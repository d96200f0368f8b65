// Stand-in for Unity's engine (UnityEngine): immediate-mode GUI that records what is drawn each frame and answers clicks.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine {
  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
  public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
  public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

  public class Font : Object {
    public Material material;
    public Font() { }
    public Font(string name) { this.name = name; }
  }

  public class GUIContent {
    public string text = "", tooltip = "";
    public Texture image;
    public GUIContent() { }
    public GUIContent(string text) { this.text = text; }
    public GUIContent(Texture image) { this.image = image; }
    public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
    public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    public GUIContent(GUIContent src) { text = src.text; tooltip = src.tooltip; image = src.image; }
    public static GUIContent none => new GUIContent("");
  }

  public class GUIStyleState {
    public Texture2D background;
    public Color textColor = Color.black;
  }

  public class GUIStyle {
    public string name = "";
    public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
    public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
    public RectOffset border = new RectOffset(), margin = new RectOffset(), padding = new RectOffset(), overflow = new RectOffset();
    public Font font;
    public int fontSize;
    public FontStyle fontStyle;
    public TextAnchor alignment;
    public bool wordWrap, richText = true, stretchWidth = true, stretchHeight;
    public Vector2 contentOffset;
    public float fixedWidth, fixedHeight;

    public GUIStyle() { }
    public GUIStyle(GUIStyle other) {
      name = other.name;
      normal = copy(other.normal); hover = copy(other.hover); active = copy(other.active); focused = copy(other.focused);
      onNormal = copy(other.onNormal); onHover = copy(other.onHover); onActive = copy(other.onActive); onFocused = copy(other.onFocused);
      border = copy(other.border); margin = copy(other.margin); padding = copy(other.padding); overflow = copy(other.overflow);
      font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
      wordWrap = other.wordWrap; richText = other.richText; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
      contentOffset = other.contentOffset;
      fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
    }
    static GUIStyleState copy(GUIStyleState s) => new GUIStyleState { background = s.background, textColor = s.textColor };
    static RectOffset copy(RectOffset r) => new RectOffset(r.left, r.right, r.top, r.bottom);

    public static GUIStyle none => new GUIStyle { name = "none" };
    float size => fontSize > 0 ? fontSize : 13;
    public Vector2 CalcSize(GUIContent content) =>
      new Vector2((content.text ?? "").Length * size * 0.6f + padding.horizontal, size * 1.2f + padding.vertical);
    public float CalcHeight(GUIContent content, float width) {
      var w = CalcSize(content).x - padding.horizontal;
      var inner = width - padding.horizontal;
      var lines = wordWrap && inner > 0 ? Mathf.Max(1, Mathf.CeilToInt(w / inner)) : 1;
      return lines * size * 1.2f + padding.vertical;
    }
  }

  public class GUISkin : Object {
    public Font font;
    public GUIStyle box = style("box"), label = style("label"), button = style("button"), toggle = style("toggle"),
      window = style("window"), textField = style("textfield"), textArea = style("textarea");
    static GUIStyle style(string name) => new GUIStyle { name = name, normal = { textColor = Color.white }, wordWrap = name == "label" };
  }

  public static class GUI {
    public delegate void WindowFunction(int id);
    public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
    public static bool enabled = true;
    public static int depth;
    public static GUISkin skin = new GUISkin();
    static Vector2 offset;
    static readonly Stack<Vector2> groups = new Stack<Vector2>();

    internal static void reset() {
      color = backgroundColor = contentColor = Color.white;
      enabled = true; depth = 0; skin = new GUISkin();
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
      if (!enabled || Engine.clickPoint == null || !screen.Contains(Engine.clickPoint.Value)) return false;
      Engine.clickPoint = null;
      return true;
    }

    public static void Label(Rect position, string text) => record("Label", position, text, null);
    public static void Label(Rect position, Texture image) => record("Label", position, null, image);
    public static void Label(Rect position, GUIContent content) => record("Label", position, content.text, content.image);
    public static void Label(Rect position, string text, GUIStyle style) => Label(position, text);
    public static void Label(Rect position, Texture image, GUIStyle style) => Label(position, image);
    public static void Label(Rect position, GUIContent content, GUIStyle style) => Label(position, content);

    public static void Box(Rect position, string text) => record("Box", position, text, null);
    public static void Box(Rect position, Texture image) => record("Box", position, null, image);
    public static void Box(Rect position, GUIContent content) => record("Box", position, content.text, content.image);
    public static void Box(Rect position, string text, GUIStyle style) => Box(position, text);
    public static void Box(Rect position, GUIContent content, GUIStyle style) => Box(position, content);

    public static bool Button(Rect position, GUIContent content, GUIStyle style) =>
      clicked(record("Button", position, content.text, content.image));
    public static bool Button(Rect position, string text) => Button(position, new GUIContent(text), skin.button);
    public static bool Button(Rect position, Texture image) => Button(position, new GUIContent(image), skin.button);
    public static bool Button(Rect position, GUIContent content) => Button(position, content, skin.button);
    public static bool Button(Rect position, string text, GUIStyle style) => Button(position, new GUIContent(text), style);
    public static bool Button(Rect position, Texture image, GUIStyle style) => Button(position, new GUIContent(image), style);

    public static bool RepeatButton(Rect position, string text) =>
      enabled && record("RepeatButton", position, text, null).Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))
      && Input.GetMouseButton(0);

    public static bool Toggle(Rect position, bool value, string text) => clicked(record("Toggle", position, text, null)) ? !value : value;
    public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => Toggle(position, value, text);

    public static void DrawTexture(Rect position, Texture image) => record("DrawTexture", position, null, image);
    public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => DrawTexture(position, image);
    public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) => DrawTexture(position, image);
    public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) => DrawTexture(position, image);
    public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) => record("DrawTexture", position, null, image);
    public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) => record("DrawTexture", position, null, image);

    public static void BeginGroup(Rect position) {
      groups.Push(offset);
      offset = new Vector2(offset.x + position.x, offset.y + position.y);
    }
    public static void EndGroup() { if (groups.Count > 0) offset = groups.Pop(); }

    public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
      record("Window", clientRect, text, null);
      BeginGroup(clientRect);
      try { func(id); } finally { EndGroup(); }
      return clientRect;
    }
    public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) => Window(id, clientRect, func, text);
  }
}
