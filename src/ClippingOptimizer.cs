/*
 * Measures the frame rate and, while it is below targetFPS, shrinks the attached camera's far clip
 * plane step by step. Update accumulates frame rate samples, and a coroutine averages them every
 * frequency seconds and adjusts the plane. Development builds also draw a small window showing the
 * rate and the plane distance.
 */
using UnityEngine;
using System.Collections;
using Utils;

public class ClippingOptimizer : MonoBehaviour
{
    public float targetFPS = 25;
    public int minClipping = 50;
    public float frequency = 0.01f;
    public float downsamplingCoef = 0.98f;
    public Rect infoDisplayPosition = new Rect(10, 10, 100, 50);
    private Color color = Color.white;
    float accum = 0;
    int frames = 0;
    string sFPS = "-";
    GUIStyle style;
    

    void Start() {
        StartCoroutine(Optimizer());
    }

    void Update() {
        // Each sample is timeScale / deltaTime, e.g. 1 / 0.04 = 25.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
    }

    void OnGUI() {
        if (!Device.devBuild) return;
        if (style == null) {
            style = new GUIStyle(GUI.skin.label);
            style.normal.textColor = Color.white;
            style.alignment = TextAnchor.MiddleCenter;
        }
        GUI.color = color;
        GUI.Window(0, infoDisplayPosition, DoMyWindow, string.Empty);
    }

    IEnumerator Optimizer() {
        while(true) {
            // Average rate over the frames since the previous sample; the counters are then reset.
            float fps = accum / frames;
            accum = 0;
            frames = 0;
            SetClipping(fps);
            sFPS = fps.ToString("f" + Mathf.Clamp(1, 0, 10));
            // Green at 30 or above, yellow above target, red otherwise.
            color = (fps >= 30) ? Color.green : ((fps > targetFPS) ? Color.yellow : Color.red);
            yield return new WaitForSeconds(frequency);
        }
    }

    void SetClipping(float fps) {
        // Each slow sample multiplies the plane by 0.98 (100 → 98 → 96.04) until it reaches
        // minClipping; nothing here raises it again.
        if(fps < targetFPS && camera.farClipPlane > minClipping) {
            camera.farClipPlane *= downsamplingCoef;
        }
    }

    void DoMyWindow(int windowID) {
        string label = "FPS: " + sFPS + "\nFCP: "+camera.farClipPlane;
        Rect position = new Rect(0, 0, infoDisplayPosition.width, infoDisplayPosition.height);
        GUI.Label(position, label, style);
    }
}
