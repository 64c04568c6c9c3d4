/*
 * Platform flags. PC, Mac and Linux each include the Standalone bit 1, and the Steam combinations
 * add bit 256, so SteamPC equals 259.
 */
using System;

[Flags]
public enum GamePlatform
{
    Standalone = 1,
    PC = 3,
    Mac = 5,
    Linux = 9,
    Android = 16,
    IOS = 32,
    WP8 = 64,
    Windows8 = 128,
    Steam = 256,
    AppleTV = 512,
    SteamPC = Steam | PC,
    SteamMac = Steam | Mac,
    SteamLinux = Steam | Linux
}
