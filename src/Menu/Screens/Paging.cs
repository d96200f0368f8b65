using UnityEngine;

namespace Menu.Screens {
    /// <summary>
    /// Horizontal pages one screen width apart. The shown offset slides toward the current page, and
    /// OnGUI draws one dot per page with the shown page highlighted.
    /// </summary>
    class Paging {
        const float slideTime = 0.3f;

        static Texture dot, dotActive;

        readonly int pages;
        int page;

        public float hOffset { get; private set; }

        public Paging(int pages) {
            this.pages = pages;
            if (dot == null) {
                dot = Resources.Load("page_dot") as Texture;
                dotActive = Resources.Load("page_dot_active") as Texture;
            }
        }

        /// <summary>
        /// The page nearest the offset, so it turns over halfway through a slide.
        /// </summary>
        public int hOffsetPageInt { get { return Mathf.RoundToInt(hOffset / Screen.width); } }

        public void MoveLeft() {
            if (page > 0) page--;
        }

        public void MoveRight() {
            if (page < pages - 1) page++;
        }

        public void Update() {
            float target = page * Screen.width;
            float step = Screen.width * Time.deltaTime / slideTime;
            hOffset = hOffset < target ? Mathf.Min(hOffset + step, target) : Mathf.Max(hOffset - step, target);
        }

        public void OnGUI() {
            float size = Screen.height * 0.03f;
            float x = Screen.width / 2 - size * (pages * 2 - 1) / 2f;
            for (int i = 0; i < pages; i++) {
                GUI.DrawTexture(new Rect(x + i * size * 2, Screen.height * 0.81f, size, size), i == hOffsetPageInt ? dotActive : dot);
            }
        }
    }
}
