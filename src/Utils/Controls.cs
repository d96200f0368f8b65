/*
 * Static input layer. Edge-style queries (action, back, directional presses) merge keyboard keys
 * with the active InControl device; stick and d-pad directions are rate-limited by cooldown
 * timestamps, so a held direction repeats at most about four times a second. The per-player API
 * splits the screen into viewport rects for up to four players. It builds moveLeft and moveRight
 * from the first positive value among that player's keys, touches in their half of their rect, and
 * their device's d-pad and sticks.
 */
using System;
using System.Linq;
using com.beltelor.TLPLib.Extensions;
using Orbot;
using UnityEngine;
using InControl;
using com.beltelor.TLPLib.Functional;

namespace Utils {

#region Controls protocol
public static class Controls
{
    private const float dPadButtonInterval = 0.25f;
    private const float analogInterval = 0.25f;

    private const string AXIS_MOUSE_X = "mouse x";

    // How far can the analogue control move
    // before triggering a move (absolute)
    private const float analogSensitivity = 0.5f;

    /// <summary>
    /// Time.time of the last accepted repeat; all four d-pad directions share one timestamp, while
    /// the stick has one per axis.
    /// </summary>
    private static float _dPadButtonCooldown = 0f;
    private static float _horizontalAnalogCooldown = 0f;
    private static float _verticalAnalogCooldown = 0f;

    #region supports
    public const bool supportsMFI = false;
    public const bool hasMFIConnected = false;
    #endregion
									
    #region player stuff
                                    
    /// <summary>
    /// Returns a viewport rect (0..1) for a zero-based player. For 2 or 3 players the screen splits
    /// into equal columns, e.g. player 1 of 3 starts at x = 1/3 with width 1/3. Any other count
    /// throws.
    /// </summary>
    public static Rect playerRect(int player, int players, bool forCamera = false) {
        switch (players) {
            case 1:
                return new Rect(0, 0, 1, 1);
                    case 2:
                        return new Rect(0.5f * player, 0, 0.5f, 1);
            case 3:
                return new Rect((1f / 3) * player, 0, 1f / 3, 1);
            case 4:
                // Four players form a 2×2 grid. Integer division gives row 0 for players 0–1 and
                // row 1 for players 2–3, and 0.5·player % 1 gives x = 0, 0.5, 0, 0.5. With
                // forCamera the row is flipped, so players 0 and 1 get y = 0.5.
                var rowTop = 0.5f*(player / 2);
                return new Rect(0.5f * player % 1, forCamera ? 0.5f - rowTop : rowTop, 0.5f, 0.5f);
            default:
                throw new ArgumentException("Unsupported number of players: " + players);
        }
    }

    public static Rect playerScreenRect(int player, int players, bool forCamera = false) {
        var uvRect = playerRect(player, players, forCamera);
        // Scales the viewport rect to pixels, e.g. player 1 of 2 on 1920×1080 gets x 960, width
        // 960 and full height.
        return new Rect(uvRect.xMin * Screen.width, uvRect.yMin * Screen.height, uvRect.width * Screen.width, uvRect.height * Screen.height);
    }
                                    
    #endregion

    #region buttons
    // action button
    public static bool actionPressed {
        get { return btnA || Input.GetKeyDown(KeyCode.Space); }
    }

    // back button
    public static bool backPressed { 
        get { return btnB || Input.GetKeyDown(KeyCode.Escape); }
    }

    // any button
    public static bool anyKeyPressed {
        get {
            // When earlier terms are false, this evaluates the d-pad properties. A held direction
            // that is off cooldown stamps the shared timestamp, so a later d-pad query in the same
            // frame returns false.
            return
                Input.anyKeyDown || Input.GetMouseButtonDown(0) || touchBegan ||
                btnA || btnB || btnY || btnX || btnStart ||
                dPadLeft    || dPadRight    || dPadUp   || dPadDown;
        }
    }
    #endregion

    #region screen touch

    // tells is there some finger touching screen
    public static bool touching {
        get {
            return Input.touches.Length > 0;
        }
    }

    // tells is touch started
    public static bool touchBegan {
        // Only the first touch's phase is checked, so a second finger landing while another is
        // already down does not count.
        get { return touching && Input.touches[0].phase == TouchPhase.Began; }
    }

    #endregion

    #region axis

    public static float xAxis {
        get { return Input.GetAxis( AXIS_MOUSE_X ); }
    }

    // resets analog
    private static bool resetHorizontalAnalog() {
        // A centred stick clears the cooldown, so the next deflection fires at once instead of
        // waiting out the interval. The result is true only while the stick is off centre.
        bool free = analogX == 0;
        if( free ) // you can count on this only if analog has no disrupts
            _horizontalAnalogCooldown = 0f;
        return !free;
    }

    // resets analog
    private static bool resetVerticalAnalog() {
        bool free = analogY == 0;
        if( free ) // you can count on this only if analog has no disrupts
            _verticalAnalogCooldown = 0f;
        return !free;
    }

    // sets cooldown for dPadButtons
    private static bool dPadButtonCooldown() {
        float time = Time.time;
        // Succeeds and stamps the time only when more than 0.25 s have passed since the last
        // stamp: if stamped at 1.0 s, a call at 1.2 s fails and one at 1.3 s succeeds.
        bool elapsed = time - _dPadButtonCooldown > dPadButtonInterval;
        if( elapsed )
            _dPadButtonCooldown = time;
        return elapsed;
    }

    // sets cooldown for analogHorizontal
    private static bool analogHorizontalCooldown() {
        float time = Time.time;
        bool elapsed = time - _horizontalAnalogCooldown > analogInterval;
        if( elapsed )
            _horizontalAnalogCooldown = time;
        return elapsed;
    }

    // sets cooldown for analogVertical
    private static bool analogVerticalCooldown() {
        float time = Time.time;
        bool elapsed = time - _verticalAnalogCooldown > analogInterval;
        if( elapsed )
            _verticalAnalogCooldown = time;
        return elapsed;
    }

    #endregion

    #region analog
    /// <summary>
    /// Returns -1 for left, 1 for right.
    /// </summary>
    public static float analogX {
        get {
            var device = InputManager.ActiveDevice;
            // Falls back to the right stick only when the left stick reads exactly zero.
            return device.LeftStickX.or(device.RightStickX);
        }
    }

    /// <summary>
    /// Returns 1 for top, -1 for bottom.
    /// </summary>
    public static float analogY {
        get {
            var device = InputManager.ActiveDevice;
            return device.LeftStickY.or(device.RightStickY);
        }
    }
    #endregion

    #region generics
    public static bool genericLeftPressed {
        get {
            // Arrow and WASD keys fire once on key down, while the d-pad and stick paths repeat
            // while held, subject to their cooldowns.
            return dPadLeft || analogLeft || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A);
        }
    }

    public static bool genericRightPressed {
        get {
            return dPadRight || analogRight || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D);
        }
    }

    public static bool genericUpPressed {
        get {
            return dPadUp || analogUp || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W);
        }
    }

    public static bool genericDownPressed {
        get {
            return dPadDown || analogDown || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S);
        }
    }
    #endregion
    #region new API

    public static Option<InputDevice> inputDevice(int player, int players) {
        // With one player, whichever device is active controls them. Otherwise the device is
        // looked up by player index, and an empty result makes the move functions fall back to
        // zero.
        return players == 1 ? F.some(InputManager.ActiveDevice) : InputManager.Devices.get(player);
    }

    // move left taking keyboard, touch, gamepad, pc input into account
    public static AnalogValue moveLeft(int player, int players) {
        // The | chain keeps the first strictly positive value: keyboard or touch give 1, otherwise
        // the d-pad, then the inverted sticks. Inverting makes a left push positive (LeftStickX
        // −0.7 becomes 0.7), while a right push turns negative and falls through to the next
        // source.
        return keyboardLeftHeld(player, players) | touchingLeft(player, players)
               | inputDevice(player, players).map(d =>
                   new AnalogValue(d.DPadLeft.Value) | new AnalogValue(d.LeftStickX * -1) | new AnalogValue(d.RightStickX * -1)
               ).getOrElse(AnalogValue.zero);
    }

    /// <summary>
    /// Mirror of moveLeft with the sticks read as they are, so a left push is negative, yields to
    /// the next source and ends at zero.
    /// </summary>
    public static AnalogValue moveRight(int player, int players) {
        return keyboardRightHeld(player, players) | touchingRight(player, players)
               | inputDevice(player, players).map(d =>
                   new AnalogValue(d.DPadRight.Value) | new AnalogValue(d.LeftStickX.Value) | new AnalogValue(d.RightStickX.Value)
               ).getOrElse(AnalogValue.zero);
    }
    #endregion

    #region new API requisites
    /// <summary>
    /// Wraps an input strength; as a bool it is true only when positive, so zero or negative values
    /// count as not pressed.
    /// </summary>
    public struct AnalogValue {
        public readonly float value;

        public AnalogValue(float value) {
            this.value = value;
        }

        public AnalogValue(bool pressed) {
            value = pressed ? 1 : 0;
        }

        public static AnalogValue zero { get { return new AnalogValue(0); } }
        public static AnalogValue operator|(AnalogValue av1, AnalogValue av2) {
            // This is not a bitwise or: av1 wins only if it is positive, otherwise av2 is returned
            // even when it is zero or negative.
            return av1 ? av1 : av2;
        }

        public static implicit operator float(AnalogValue av) {
            return av.value;
        }

        public static implicit operator bool(AnalogValue av) {
            return av.value > 0;
        }
    }

    public enum Kind {
        Tilt, Touch, Gamepad, PC
    }

    public static bool btnA {
        // WasPressed makes these true only on the frame the button goes down on the active device.
        get { return InputManager.ActiveDevice.Action1.WasPressed; }
    }

    public static bool btnB {
        get { return InputManager.ActiveDevice.Action2.WasPressed; }
    }

    public static bool btnX {
        get { return InputManager.ActiveDevice.Action3.WasPressed; }
    }

    public static bool btnY {
        get { return InputManager.ActiveDevice.Action4.WasPressed; }
    }

    public static bool btnStart {
        get { return InputManager.ActiveDevice.GetControl(InputControlType.Start).WasPressed; }
    }

    public static bool btnLeftShoulder {
        get {
            var dev = InputManager.ActiveDevice;
            // Either the bumper or the trigger on that side counts.
            return dev.GetControl(InputControlType.LeftBumper).WasPressed ||
                dev.GetControl(InputControlType.LeftTrigger).WasPressed;
        }
    }

    public static bool btnRightShoulder {
        get {
            var dev = InputManager.ActiveDevice;
            return dev.GetControl(InputControlType.RightBumper).WasPressed ||
                dev.GetControl(InputControlType.RightTrigger).WasPressed;
        }
    }
    private static bool analogLeft {
        // Order matters: the reset check runs first, and the cooldown is consumed only when the
        // stick is past ±0.5, so small wobbles never use up a repeat.
        get { return resetHorizontalAnalog() && analogX < -analogSensitivity && analogHorizontalCooldown(); }
    }

    private static bool analogRight {
        get { return resetHorizontalAnalog() && analogX > analogSensitivity && analogHorizontalCooldown(); }
    }

    private static bool analogUp {
        get { return resetVerticalAnalog() && analogY > analogSensitivity && analogVerticalCooldown(); }
    }

    private static bool analogDown {
        get { return resetVerticalAnalog() && analogY < -analogSensitivity && analogVerticalCooldown(); }
    }

    private static bool dPadLeft {
        // All four directions call the same cooldown, so a second direction pressed within 0.25 s
        // of an accepted one is ignored.
        get { return InputManager.ActiveDevice.DPadLeft && dPadButtonCooldown(); }
    }

    private static bool dPadRight {
        get { return InputManager.ActiveDevice.DPadRight && dPadButtonCooldown(); }
    }

    private static bool dPadUp {
        get { return InputManager.ActiveDevice.DPadUp && dPadButtonCooldown(); }
    }

    private static bool dPadDown {
        get { return InputManager.ActiveDevice.DPadDown && dPadButtonCooldown(); }
    }

    private static bool keyboardHeld(bool left, KeyCode leftKC, KeyCode rightKC) {
        // && binds tighter than ||, so this reads as (left and leftKC held) or (not left and
        // rightKC held).
        return left && Input.GetKey(leftKC) || !left && Input.GetKey(rightKC);
    }

    private static bool keyboardHeldAD(bool left) { return keyboardHeld(left, KeyCode.A, KeyCode.D); }

    private static bool keyboardHeldBM(bool left) { return keyboardHeld(left, KeyCode.B, KeyCode.M); }

    private static bool keyboardHeldTU(bool left) { return keyboardHeld(left, KeyCode.T, KeyCode.U); }

    private static bool keyboardHeldCommaPeriod(bool left) { return keyboardHeld(left, KeyCode.Comma, KeyCode.Period); }

    private static bool keyboardHeldArrows(bool left) { return keyboardHeld(left, KeyCode.LeftArrow, KeyCode.RightArrow); }

    /// <summary>
    /// Key pairs per player: one player may use A/D or the arrows; with two players, A/D then
    /// arrows; with three, A/D, B/M, arrows; with four, A/D, T/U, comma/period, arrows. Any other
    /// combination reaches the throw.
    /// </summary>
    private static bool keyboardHeld(int playerIndex, int players, bool left) {
        switch (players) {
            case 1:
                return keyboardHeldAD(left) || keyboardHeldArrows(left);
            case 2:
                switch (playerIndex) {
                    case 0: return keyboardHeldAD(left);
                    case 1: return keyboardHeldArrows(left);
                }
                break;
            case 3:
                switch (playerIndex) {
                    case 0: return keyboardHeldAD(left);
                    case 1: return keyboardHeldBM(left);
                    case 2: return keyboardHeldArrows(left);
                }
                break;
            case 4:
                switch (playerIndex) {
                    case 0: return keyboardHeldAD(left);
                    case 1: return keyboardHeldTU(left);
                    case 2: return keyboardHeldCommaPeriod(left);
                    case 3: return keyboardHeldArrows(left);
                }
                break;
        }

        throw new ArgumentException("Unknown player index " + playerIndex + " for " + players + " players.");
    }

    private static AnalogValue keyboardLeftHeld(int playerIndex, int players) {
        return new AnalogValue(keyboardHeld(playerIndex, players, true));
    }

    private static AnalogValue keyboardRightHeld(int playerIndex, int players) {
        return new AnalogValue(keyboardHeld(playerIndex, players, false));
    }

    /// <summary>
    /// Each player's screen area is split in half. A touch in the left half steers left, in the
    /// right half steers right, and any touch counts. Touch positions count from the bottom, as
    /// the camera's rect does.
    /// </summary>
    private static bool touchingSide(int player, int players, bool left) {
        // Uses the camera-space rect. Unlike touchBegan, this tests every active touch and accepts
        // a finger that is held down, not only a new one.
        var rect = playerScreenRect(player, players, forCamera: true);
        var halfWidth = rect.width / 2;
        var sideRect =
            left ? new Rect(rect.xMin, rect.yMin, halfWidth, rect.height)
                 : new Rect(rect.xMin + halfWidth, rect.yMin, halfWidth, rect.height);

        for (var i = 0; i < Input.touchCount; i++) {
            if (sideRect.Contains(Input.GetTouch(i).position)) return true;
        }

        return false;
    }

    private static AnalogValue touchingLeft(int player, int players) {
        return new AnalogValue(touchingSide(player, players, true));
    }

    private static AnalogValue touchingRight(int player, int players) {
        return new AnalogValue(touchingSide(player, players, false));
    }

    private static float or(this InputControl one, InputControl two) {
        // The test is for exact zero: any nonzero reading on the first control, however small,
        // hides the second.
        return one.Value == 0f ? two.Value : one.Value;
    }

    #endregion
}
#endregion
}
