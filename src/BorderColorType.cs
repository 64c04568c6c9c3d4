public enum BorderColorType
{
    Red,
    Green
}
