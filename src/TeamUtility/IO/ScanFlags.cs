/*
 * Combinable bit flags valued 2, 4, 8 and 16; bit 0 stays unused.
 */
namespace TeamUtility.IO
{
    public enum ScanFlags
    {
        None                = 0,
        Key                 = 1 << 1,
        JoystickButton      = 1 << 2,
        JoystickAxis        = 1 << 3,
        MouseAxis           = 1 << 4
    }
}
