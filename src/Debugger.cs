/*
 * Global flags that turn debug behaviour on or off per area. They are read elsewhere and all start
 * false.
 */
using UnityEngine;

public class Debugger
{
    public static bool GUI = false;
    public static bool GameManager = false;
    public static bool IsDeveloper = false;
    public static bool Platform = false;

    /// <summary>
    /// These fields have no initializer, so they still default to false.
    /// </summary>
    public static bool Multiplayer;
    public static bool MultiplayerMessages;
    public static bool MultiplayerLobby;
    public static bool MultiplayerTimers;
    public static bool MultiplayerCallbacks;

    public static bool Achievement;
}
