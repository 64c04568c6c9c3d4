/// <summary>
/// Three game modes, Single, Local and Online, numbered 0 to 2.
/// </summary>
public enum GameMode
{
    Single,
    Local,
    Online
}
