// Stand-in of the TeamUtility input manager: the default keyboard set, read through the engine stand-in's Input.
// Built into the game's assembly, beside the TeamUtility sources in src/TeamUtility that it shares types with.
using System.Collections.Generic;
using UnityEngine;

namespace TeamUtility.IO
{
    public static class InputManager
    {
        // Per player: negative and positive keys of each axis.
        static readonly Dictionary<PlayerID, Dictionary<string, KeyCode[]>> axes = new Dictionary<PlayerID, Dictionary<string, KeyCode[]>>
        {
            { PlayerID.One, new Dictionary<string, KeyCode[]> { { "Horizontal", new[] { KeyCode.A, KeyCode.D } }, { "Vertical", new[] { KeyCode.S, KeyCode.W } } } },
            { PlayerID.Two, new Dictionary<string, KeyCode[]> { { "Horizontal", new[] { KeyCode.LeftArrow, KeyCode.RightArrow } }, { "Vertical", new[] { KeyCode.DownArrow, KeyCode.UpArrow } } } },
            { PlayerID.Four, new Dictionary<string, KeyCode[]> { { "Horizontal", new[] { KeyCode.LeftArrow, KeyCode.RightArrow } }, { "Vertical", new[] { KeyCode.DownArrow, KeyCode.UpArrow } } } },
        };

        static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode> { { "Submit", KeyCode.Return }, { "Cancel", KeyCode.Escape } };

        public static float GetAxis(string name, PlayerID playerID)
        {
            Dictionary<string, KeyCode[]> set;
            KeyCode[] keys;
            if (!axes.TryGetValue(playerID, out set) || !set.TryGetValue(name, out keys))
                return 0f;
            return (Input.GetKey(keys[1]) ? 1f : 0f) - (Input.GetKey(keys[0]) ? 1f : 0f);
        }

        // The menu player (Four) holds Submit and Cancel.
        public static bool GetButtonUp(string name, PlayerID playerID)
        {
            KeyCode key;
            return playerID == PlayerID.Four && buttons.TryGetValue(name, out key) && Input.GetKeyUp(key);
        }
    }

    public class InputAdapter
    {
        static InputAdapter instance = new InputAdapter();

        public static InputAdapter Instance { get { return instance; } }

        public static InputDevice inputDevice = InputDevice.KeyboardAndMouse;

        public int JoystickCount { get { return 0; } }
    }

    public class InputConfiguration { }

    public class SaveLoadParameters { }
}
