/*
 * Draws outlined text centred over the whole screen, as sized at construction, in a colour that
 * can be set. OnGUI draws nothing and returns false while text is null.
 */
using System;
using UnityEngine;

namespace Menu.Screens.Components
{
    public class CenteredText
    {
        readonly Rect position;
        public string text;
        public Color color = Color.black;

        public CenteredText() {
            position = new Rect(0, 0, Screen.width, Screen.height);
        }

        public CenteredText(String text) : this() {
            this.text = text;
        }

        public bool OnGUI() {
            if (text == null) return false;
            OGUI.DrawOutline(position, text, MenuAssets.Instance.centeredStyle, color);
            return true;
        }
    }
}
