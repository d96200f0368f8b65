// Working replacement for InControl: devices attached by whoever plays the engine's part: the tests (InputManager.attachDevice), updated each frame.
// Raw joystick input convention: UnityInputDevice(profile, n) reads button k as Input.GetKey("joystick n button k")
// and analog axis k as Input.GetAxisRaw("joystick n analog k").
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl {
  public enum InputControlType {
    None, LeftStickX, LeftStickY, RightStickX, RightStickY, DPadUp, DPadDown, DPadLeft, DPadRight,
    Action1, Action2, Action3, Action4, LeftBumper, RightBumper, LeftTrigger, RightTrigger, Select, Start
  }

  public class InputControl {
    public float Value { get; private set; }
    bool lastPressed;

    public bool IsPressed { get { return Value != 0; } }
    public bool WasPressed { get { return IsPressed && !lastPressed; } }

    internal bool update(float value) {
      lastPressed = IsPressed;
      var changed = value != Value;
      Value = value;
      return changed && value != 0;
    }

    public static implicit operator bool(InputControl control) { return control.IsPressed; }
    public static implicit operator float(InputControl control) { return control.Value; }
  }

  public class InputDevice {
    public static readonly InputDevice Null = new InputDevice();
    readonly InputControl[] controls = new InputControl[Enum.GetValues(typeof(InputControlType)).Length];

    public InputDevice() {
      for (var i = 0; i < controls.Length; i++) controls[i] = new InputControl();
    }

    public InputControl GetControl(InputControlType type) { return controls[(int) type]; }

    /// <summary>
    /// Bumpers and triggers have no named property here, unlike InControl's InputDevice, which
    /// offers LeftBumper, RightBumper, LeftTrigger and RightTrigger; in this stub they are read
    /// only through GetControl.
    /// </summary>
    public InputControl LeftStickX { get { return GetControl(InputControlType.LeftStickX); } }
    public InputControl LeftStickY { get { return GetControl(InputControlType.LeftStickY); } }
    public InputControl RightStickX { get { return GetControl(InputControlType.RightStickX); } }
    public InputControl RightStickY { get { return GetControl(InputControlType.RightStickY); } }
    public InputControl DPadUp { get { return GetControl(InputControlType.DPadUp); } }
    public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }
    public InputControl DPadLeft { get { return GetControl(InputControlType.DPadLeft); } }
    public InputControl DPadRight { get { return GetControl(InputControlType.DPadRight); } }
    public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
    public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
    public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
    public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }

    // Reads this frame's values; true when some control newly reads non-zero.
    internal bool update() {
      var changed = false;
      var values = read();
      for (var i = 0; i < controls.Length; i++) changed |= controls[i].update(values[i]);
      return changed;
    }

    internal virtual float[] read() { return new float[controls.Length]; }
  }

  public static class InputManager {
    static readonly List<InputDevice> devices = new List<InputDevice>();
    static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();
    static InputDevice active;
    static InControlManager manager;

    public static ReadOnlyCollection<InputDevice> Devices { get { ensureManager(); return readOnlyDevices; } }

    // The device that last had new input, else the first attached one, else one that reads zero.
    public static InputDevice ActiveDevice {
      get {
        ensureManager();
        return devices.Contains(active) ? active : devices.Count > 0 ? devices[0] : InputDevice.Null;
      }
    }

    public static void attachDevice(InputDevice device) { devices.Add(device); ensureManager(); }

    public static void detachDevice(InputDevice device) { devices.Remove(device); }

    static void ensureManager() {
      if (devices.Count == 0 || manager != null) return;
      var go = new GameObject("InControl");
      UnityEngine.Object.DontDestroyOnLoad(go);
      manager = go.AddComponent<InControlManager>();
    }

    internal static void update() {
      foreach (var device in devices.ToArray())
        if (device.update()) active = device;
    }
  }

  public class InControlManager : MonoBehaviour {
    void Update() { InputManager.update(); }
  }

  public class TestInputManager : MonoBehaviour {}

  [AttributeUsage(AttributeTargets.Class)]
  public class AutoDiscover : Attribute {}

  public class InputControlSource {
    readonly bool button;
    readonly int index;

    public InputControlSource(bool button, int index) { this.button = button; this.index = index; }

    public float read(int joystick) {
      return button
        ? (Input.GetKey("joystick " + joystick + " button " + index) ? 1 : 0)
        : Input.GetAxisRaw("joystick " + joystick + " analog " + index);
    }
  }

  public class InputControlMapping {
    public string Handle;
    public InputControlType Target;
    public InputControlSource Source;
    public bool Invert;
  }

  public class UnityInputDeviceProfile {
    public string Name;
    public string LastResortRegex;
    public int Priority;
    public float Sensitivity = 1;
    public float LowerDeadZone;
    public InputControlMapping[] ButtonMappings = new InputControlMapping[0];
    public InputControlMapping[] AnalogMappings = new InputControlMapping[0];

    protected static InputControlSource Button0 { get { return new InputControlSource(true, 0); } }
    protected static InputControlSource Button1 { get { return new InputControlSource(true, 1); } }
    protected static InputControlSource Button2 { get { return new InputControlSource(true, 2); } }
    protected static InputControlSource Button3 { get { return new InputControlSource(true, 3); } }
    protected static InputControlSource Button4 { get { return new InputControlSource(true, 4); } }
    protected static InputControlSource Button5 { get { return new InputControlSource(true, 5); } }
    protected static InputControlSource Button6 { get { return new InputControlSource(true, 6); } }
    protected static InputControlSource Button7 { get { return new InputControlSource(true, 7); } }
    protected static InputControlSource Button8 { get { return new InputControlSource(true, 8); } }
    protected static InputControlSource Button9 { get { return new InputControlSource(true, 9); } }
    protected static InputControlSource Analog0 { get { return new InputControlSource(false, 0); } }
    protected static InputControlSource Analog1 { get { return new InputControlSource(false, 1); } }
    protected static InputControlSource Analog2 { get { return new InputControlSource(false, 2); } }
    protected static InputControlSource Analog3 { get { return new InputControlSource(false, 3); } }
  }

  public class NVidiaShieldAndroidProfile : UnityInputDeviceProfile {}

  public class AndroidTvGamepadProfile : UnityInputDeviceProfile {}

  // A joystick (1-based number) read through a profile's mappings.
  public class UnityInputDevice : InputDevice {
    public readonly UnityInputDeviceProfile Profile;
    readonly int joystick;

    public UnityInputDevice(UnityInputDeviceProfile profile, int joystick) {
      Profile = profile;
      this.joystick = joystick;
    }

    internal override float[] read() {
      var values = base.read();
      foreach (var mapping in Profile.ButtonMappings) map(values, mapping, false);
      foreach (var mapping in Profile.AnalogMappings) map(values, mapping, true);
      return values;
    }

    void map(float[] values, InputControlMapping mapping, bool analog) {
      if (mapping.Target == InputControlType.None) return;
      var value = mapping.Source.read(joystick);
      if (mapping.Invert) value = -value;
      if (analog && Math.Abs(value) < Profile.LowerDeadZone) value = 0;
      if (value != 0) values[(int) mapping.Target] = value * (analog ? Profile.Sensitivity : 1);
    }
  }
}
