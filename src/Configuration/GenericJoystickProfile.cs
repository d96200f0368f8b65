/*
 * Defines an InControl device profile that maps a generic joystick's numbered buttons and axes
 * onto the standard controller layout. The constructor sets a match pattern that fits any device
 * name and gives the profile the lowest possible priority, so other profiles are preferred. It
 * then fills one mapping table for buttons and one for analog axes, which translate raw inputs
 * into InControl control types.
 */
using System;
using InControl;

namespace Configuration {
  /// <summary>
  /// Lets InControl pick up this profile without registering it by hand.
  /// </summary>
  [AutoDiscover]
  public class GenericJoystickProfile : UnityInputDeviceProfile
  {
    public GenericJoystickProfile() {
      Name = "Generic Joystick for Orborun";
      // The pattern "." matches any name with at least one character, so every named joystick can
      // fall back to this profile.
      LastResortRegex = ".";
      // Int32.MinValue ranks it below every other profile.
      Priority = Int32.MinValue;
      Sensitivity = 1f;
      // Axis readings whose magnitude is below 0.2 are treated as zero.
      LowerDeadZone = 0.2f;

      // The source button numbers are deliberately out of order: A comes from Button2, B from
      // Button1 and Y from Button0. The triggers are read as buttons, so they report only pressed
      // or released.
      ButtonMappings = new [] {
        new InputControlMapping {
          Handle = "A",
          Target = InputControlType.Action1,
          Source = Button2
        },

        new InputControlMapping {
          Handle = "B",
          Target = InputControlType.Action2,
          Source = Button1
        },

        new InputControlMapping {
          Handle = "X",
          Target = InputControlType.Action3,
          Source = Button3
        },

        new InputControlMapping {
          Handle = "Y",
          Target = InputControlType.Action4,
          Source = Button0
        },

        new InputControlMapping {
          Handle = "Left Bumper",
          Target = InputControlType.LeftBumper,
          Source = Button4
        },

        new InputControlMapping {
          Handle = "Right Bumper",
          Target = InputControlType.RightBumper,
          Source = Button5
        },

        new InputControlMapping {
          Handle = "Left Trigger",
          Target = InputControlType.LeftTrigger,
          Source = Button6
        },

        new InputControlMapping {
          Handle = "Right Trigger",
          Target = InputControlType.RightTrigger,
          Source = Button7
        },

        new InputControlMapping {
          Handle = "Back",
          Target = InputControlType.Select,
          Source = Button8
        },

        new InputControlMapping {
          Handle = "Start",
          Target = InputControlType.Start,
          Source = Button9
        },
      };

      // Invert flips the sign of both Y axes, so a raw reading of 0.5 is reported as -0.5.
      AnalogMappings = new [] {
        new InputControlMapping {
          Handle = "Left Stick X",
          Target = InputControlType.LeftStickX,
          Source = Analog0
        },

        new InputControlMapping {
          Handle = "Left Stick Y",
          Target = InputControlType.LeftStickY,
          Source = Analog1,
          Invert = true
        },

        new InputControlMapping {
          Handle = "Right Stick X",
          Target = InputControlType.RightStickX,
          Source = Analog2
        },

        new InputControlMapping {
          Handle = "Right Stick Y",
          Target = InputControlType.RightStickY,
          Source = Analog3,
          Invert = true
        }
      };
    }
  }
}
