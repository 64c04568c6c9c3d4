/*
 * Scan options: input kinds, an optional nullable joystick, timeout, cancel button and user data.
 */
using UnityEngine;

namespace TeamUtility.IO
{
    public struct ScanSettings
    {
        public ScanFlags scanFlags;
        public int? joystick;
        public float timeout;
        public string cancelScanButton;
        public object userData;
    }
}
