using Data;
using UnityEngine;

/// <summary>
/// The shop's spinner. Its selector buttons pick a robot (1 to 3) and one of its skins (1 to 9,
/// a 3x3 grid, hidden while the robot is locked); the gamepad picks through gsSelectRobot and
/// gsSelectSkin. The robot on the platform is dressed in the picked skin and the locked flags
/// follow the pick.
/// </summary>
public class skinDetails : MonoBehaviour {
    public GameObject platform;
    [HideInInspector] public GameObject robot;
    [HideInInspector] public int spinnedRobot;
    /// <summary>
    /// The skin picked for each robot, indexed by robot number, starting from the worn ones.
    /// </summary>
    [HideInInspector] public int[] spinnedBall;
    [HideInInspector] public bool robotLocked, skinLocked;
    /// <summary>
    /// A gamepad pick, applied and cleared on the next Update; 0 means none.
    /// </summary>
    [HideInInspector] public int gsSelectRobot, gsSelectSkin;

    private bool selectorButtonsShown = true;
    private GameObject dressedRobot;
    private int dressedSkin;

    void Awake() {
        spinnedBall = (int[]) GeneralInfo.activeBall.Clone();
    }

    public void hideSelectorButtons() { selectorButtonsShown = false; }

    public void showSelectorButtons() { selectorButtonsShown = true; }

    void Update() {
        if (gsSelectRobot > 0) {
            spinnedRobot = gsSelectRobot;
            gsSelectRobot = 0;
        }
        if (gsSelectSkin > 0) {
            spinnedBall[spinnedRobot] = gsSelectSkin;
            gsSelectSkin = 0;
        }

        // The screen replaces the robot model when another robot is picked, so a new model is
        // dressed too.
        var skin = spinnedBall[spinnedRobot];
        if (robot != null && (robot != dressedRobot || skin != dressedSkin)) {
            dressedRobot = robot;
            dressedSkin = skin;
            robot.GetComponent<robotRenderer>().rendererGameObject.renderer.material =
                Resources.Load<Material>("BallMats/robotNr" + spinnedRobot + "SciFi" + skin);
            robotLocked = GeneralInfo.robotLocked(spinnedRobot);
            skinLocked = GeneralInfo.skinLocked(spinnedRobot, skin);
        }
    }

    void OnGUI() {
        // A gamepad picks with its buttons, and its hint sits where the robot buttons are.
        if (!selectorButtonsShown || Utils.Device.gamepad) return;
        float width = Screen.width * 0.1f, height = Screen.height * 0.09f;
        for (var r = 1; r <= Robots.count; r++) {
            if (GUI.Button(new Rect(Screen.width * 0.3f + (r - 1) * width * 1.3f, Screen.height * 0.85f, width * 1.2f, height), Robots.name(r)))
                spinnedRobot = r;
        }
        if (robotLocked) return;
        for (var s = 1; s <= Robots.skins; s++) {
            if (GUI.Button(new Rect(Screen.width * 0.62f + (s - 1) % 3 * width * 1.1f, Screen.height * 0.2f + (s - 1) / 3 * height * 1.1f, width, height), s.ToString()))
                spinnedBall[spinnedRobot] = s;
        }
    }
}
