/*
 * Holds one scan outcome: flags, key, joystick index, axis and value, mouse axis, and user data.
 */
namespace TeamUtility.IO
{
    public struct ScanResult
    {
        public ScanFlags scanFlags;
        public UnityEngine.KeyCode key;
        public int joystick;
        public int joystickAxis;
        public float joystickAxisValue;
        public int mouseAxis;
        public object userData;
    }
}
