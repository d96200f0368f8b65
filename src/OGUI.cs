using UnityEngine;

/// <summary>
/// Immediate-mode GUI helpers shared by the screens.
/// </summary>
public static class OGUI {
	static Texture black;

	/// <summary>
	/// Draws the text offset by one pixel in each of the four directions in outlineColor, then the
	/// text itself in the style's own colour on top.
	/// </summary>
	public static void DrawOutline(Rect rect, string text, GUIStyle style, Color outlineColor) {
		var textColor = style.normal.textColor;
		style.normal.textColor = outlineColor;
		GUI.Label(new Rect(rect.x - 1, rect.y, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x + 1, rect.y, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x, rect.y - 1, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x, rect.y + 1, rect.width, rect.height), text, style);
		style.normal.textColor = textColor;
		GUI.Label(rect, text, style);
	}

	/// <summary>
	/// Draws the texture and answers whether it was clicked this frame.
	/// </summary>
	public static bool button(Rect rect, Texture texture, ScaleMode scaleMode = ScaleMode.StretchToFill) {
		GUI.DrawTexture(rect, texture, scaleMode);
		return GUI.Button(rect, GUIContent.none, GUIStyle.none);
	}

	/// <summary>
	/// Darkens the whole screen with the translucent black texture.
	/// </summary>
	public static void BlackBackground() {
		if (!black) black = Resources.Load("black_transparent") as Texture;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black);
	}
}
