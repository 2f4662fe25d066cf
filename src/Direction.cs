/// <summary>
/// A vertical direction with two values.
/// </summary>
public enum Direction
{
    Up,
    Down
}
