/// <summary>
/// Four box kinds, numbered 0 to 3, with none as the last value.
/// </summary>
public enum BoxType {
    blue,
    red,
    redPlus,
    none
}
