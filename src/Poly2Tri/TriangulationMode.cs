/*
 * Selects unconstrained, constrained, or polygon triangulation.
 */
namespace Poly2Tri
{
    public enum TriangulationMode
    {
        Unconstrained,
        Constrained,
        Polygon
    }
}
