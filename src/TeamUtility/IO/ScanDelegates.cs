/*
 * Callbacks for a key or axis scan, given caller-supplied user data.
 */
using UnityEngine;

namespace TeamUtility.IO
{
    public delegate bool KeyScanHandler(KeyCode key, object[] userData);
    public delegate bool AxisScanHandler(int axis, object[] userData);
}
