/*
 * Enumerations describing input sources and states: D-pad and trigger axes or buttons, device
 * kind, event kind, press state, and the kinds of axis or button input.
 */
namespace TeamUtility.IO
{
    public enum InputDPADAxis
    {
        Horizontal,
        Vertical,
    }

    public enum InputDPADButton
    {
        Left,
        Right,
        Up,
        Down,
        Left_Up,
        Right_Up,
        Left_Down,
        Right_Down,
        Any,
    }

    public enum InputDevice
    {
        /// <summary>
        /// The explicit 0 and 1 keep these values fixed even if the members are reordered.
        /// </summary>
        KeyboardAndMouse = 0,
        Joystick = 1
    }

    public enum InputEventType
    {
        Axis,
        Button,
        Key
    }

    public enum InputState
    {
        Pressed,
        Released,
        Held
    }

    public enum InputTriggerAxis
    {
        Left,
        Right,
    }

    public enum InputTriggerButton
    {
        Left,
        Right,
        Any,
    }

    public enum InputType 
    {
		Button,
		MouseAxis,
		DigitalAxis,
		AnalogAxis,

		RemoteAxis,
		RemoteButton,

		AnalogButton
	};
}
