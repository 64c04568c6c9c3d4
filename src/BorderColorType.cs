/// <summary>
/// Three border colour options, numbered 0 to 2 in declaration order.
/// </summary>
public enum BorderColorType
{
    Red,
    Green,
    Gray
}
