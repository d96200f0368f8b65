using com.beltelor.TLPLib.Extensions;
using UnityEngine;

public static class TextureDetailsExtensions {
	/// <summary>
	/// Draws the texture, or the alternate one when useAlt is set, and answers whether it was
	/// clicked this frame.
	/// </summary>
	public static bool button(this TextureDetails td, bool useAlt = false) {
		return OGUI.button(td.position, useAlt ? td.altTexture : td.texture);
	}

	/// <summary>
	/// Draws the texture, or the alternate one when useAlt is set, at the given opacity.
	/// </summary>
	public static void texture(this TextureDetails td, bool useAlt = false, float alpha = 1f) {
		var color = GUI.color;
		GUI.color = color.with(a: alpha);
		GUI.DrawTexture(td.position, useAlt ? td.altTexture : td.texture);
		GUI.color = color;
	}
}
