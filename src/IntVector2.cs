using UnityEngine;

/// <summary>
/// A whole-number grid position, as Vector2.intVector() floors it.
/// </summary>
public struct IntVector2
{
    public int x;
    public int y;

    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2 vector2()
    {
        return new Vector2(x, y);
    }
}
