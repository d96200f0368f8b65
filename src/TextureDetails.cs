using UnityEngine;

/// <summary>
/// Screen rectangle and texture, with an optional alternate texture that defaults to null.
/// </summary>
public class TextureDetails
{
	public Rect position; //Position and size of texture on the screen
	public Texture  texture; //Texture we would like do draw
	public Texture  altTexture; //Texture we would like do draw

	public TextureDetails( Rect pos, Texture tex, Texture altTex = null )
	{ position = pos; texture = tex; altTexture = altTex; }
}
