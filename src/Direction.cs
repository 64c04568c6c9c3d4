/// <summary>
/// Four directions, numbered LEFT 0, DOWN 1, RIGHT 2 and UP 3.
/// </summary>
public enum Direction
{
    LEFT,
    DOWN,
    RIGHT,
    UP
}
