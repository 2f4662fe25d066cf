/// <summary>
/// An integer 2D point with value equality on x and y.
/// </summary>
public struct Point
{
    public int x;
    public int y;

    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public Point(float x, float y)
    {
        // The casts truncate toward zero, so 2.9 gives 2 and -2.9 gives -2.
        this.x = (int)x;
        this.y = (int)y;
    }

    public static bool operator ==(Point a, Point b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Point a, Point b)
    {
        return !(a == b);
    }

    public override bool Equals(object other)
    {
        return other is Point && this == (Point)other;
    }

    public override int GetHashCode()
    {
        // For example, (1, 2) hashes to 65538.
        return x * 65536 + y;
    }
}
