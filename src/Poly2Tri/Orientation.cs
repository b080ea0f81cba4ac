/*
 * Classifies point winding as clockwise, counter-clockwise, or collinear.
 */
namespace Poly2Tri
{
    public enum Orientation
    {
        CW,
        CCW,
        Collinear
    }
}
