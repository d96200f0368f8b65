/*
 * Lazily created singleton holding the menu font and text styles, sized from Screen.height, plus
 * layout sizes for menu elements. The styles are sized once, when Instance is first read. The size
 * properties recompute from the current Screen.height on every read.
 */
using UnityEngine;

namespace Menu
{
  class MenuAssets
  {
    public Font font { get; private set; }
    public GUIStyle lblStyle { get; private set; }
    public GUIStyle lblLargerStyle { get; private set; }
    public GUIStyle centeredStyle { get; private set; }
    public GUIStyle smallFont { get; private set; }
    public GUIStyle creditsTextStyle { get; private set; }
    public GUIStyle storeTextStyle { get; private set; }

    public const float fontRatio = 0.0375f;

    private MenuAssets()
    {
      font = Resources.Load("ussdallas16") as Font;
      // The base size is 3.75% of the screen height. At 800 pixels that gives 30, 42 for the
      // larger styles, round(14.4) = 14 for credits and round(10.2) = 10 for small.
      var fontSize = Mathf.RoundToInt(Screen.height * fontRatio);

      lblStyle = getFontStyle();
      lblStyle.fontSize = fontSize;

      lblLargerStyle = getFontStyle(TextAnchor.MiddleLeft);
      lblLargerStyle.fontSize = Mathf.RoundToInt(fontSize * 1.4f);

      centeredStyle = getFontStyle();
      centeredStyle.fontSize = Mathf.RoundToInt(fontSize * 1.4f);

      storeTextStyle = getFontStyle(TextAnchor.LowerCenter);
      storeTextStyle.fontSize = fontSize;
      
      // Both styles are created here, before fontSize is reassigned below.
      creditsTextStyle = getFontStyle(TextAnchor.UpperCenter);
      smallFont = getFontStyle();
      fontSize = Mathf.RoundToInt(Screen.height * fontRatio * 8f * 0.06f);
      creditsTextStyle.fontSize = fontSize;
      creditsTextStyle.wordWrap = true;
      fontSize = Mathf.RoundToInt(Screen.height * fontRatio * 0.34f);
      smallFont.fontSize = fontSize;
    }

    private static MenuAssets _instance;
    public static MenuAssets Instance
    {
      get { return _instance ?? (_instance = new MenuAssets()); }
    }

    public float lvlFH { get { return Screen.height * 0.14f; } }
    /// <summary>
    /// Width keeps a 256:206 ratio to the height. The other width properties likewise keep fixed
    /// ratios of 1024:650, 574:166 and 237:142.
    /// </summary>
    public float lvlFW { get { return lvlFH / 206f * 256f; } }
    public float worldHeight { get { return Screen.height * 0.55f; } }
    
    public float worldWidth { get { return worldHeight * 1024f / 650f; } }
    
    public float aRatio { get { return lvlFH / 60; } }

    public float spacing { get { return aRatio * 20; } }

    public float gsh { get { return Screen.height * 0.1f; } }
    public float gsw { get { return gsh * 574 / 166; } }

    public float btnHSquare { get { return Screen.height * 0.09f; } }
    public float btnGpHSquare { get { return Screen.height * 0.1f; } }
    public float btnWSquare { get { return btnHSquare * 237f / 142f; } }

    /// <summary>
    /// A horizontally centred strip as wide as worldWidth, placed just below a band of height
    /// lvlFH.
    /// </summary>
    public Rect textRect { get { return new Rect(Screen.width / 2 - worldWidth / 2, lvlFH * 1.15f, worldWidth, lvlFH * 0.4f); } }

    public GUIStyle getFontStyle(TextAnchor alignment = TextAnchor.MiddleCenter)
    {
      // White text in the normal, hover, focused and active states, so the colour does not change
      // on interaction.
      return new GUIStyle { alignment = alignment, font = font, normal = { textColor = Color.white }, hover = { textColor = Color.white }, focused = { textColor = Color.white }, active = { textColor = Color.white } };
    }
    public GUIStyle getFontStyle(Act<GUIStyle> styleSetup)
    {
      var ret = getFontStyle();
      // styleSetup runs after the base size is set, so it can override any field, including the
      // size.
      ret.fontSize = Mathf.RoundToInt(Screen.height * fontRatio);
      styleSetup(ret);
      return ret;
    }
  }
}
