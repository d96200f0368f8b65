using Utils;

namespace Menu.Screens {
    /// <summary>
    /// Camera controls shared by in-game screens: left and right move the camera through the
    /// screen's ICameraActions.
    /// </summary>
    public class SharedGUI {
        public interface ICameraActions {
            void moveCamera(ScreenBase.CameraMoveDirection cameraMoveDirection);
        }

        readonly ICameraActions actions;

        public SharedGUI(ICameraActions actions) {
            this.actions = actions;
        }

        public void OnGUI() {}

        public void Update() {
            if (Controls.genericLeftPressed) actions.moveCamera(ScreenBase.CameraMoveDirection.Left);
            else if (Controls.genericRightPressed) actions.moveCamera(ScreenBase.CameraMoveDirection.Right);
        }
    }
}
