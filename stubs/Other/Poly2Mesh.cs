// Stand-in for Poly2Mesh: turns a simple polygon outline into a Mesh, triangulated by ear clipping (own code, not Poly2Tri). Not the real library.
using System.Collections.Generic;
using UnityEngine;

public static class Poly2Mesh
{
    /// <summary>An outline of points, in order, in one plane.</summary>
    public class Polygon
    {
        public List<Vector3> outside = new List<Vector3>();
    }

    /// <summary>
    /// The mesh's vertices are the outline's points, its triangles a triangulation of the simple
    /// polygon they bound, wound clockwise in the plane's 2D coordinates (for an outline in the
    /// xy plane: clockwise as a camera looking down +z sees it, Unity's front face), its UVs
    /// those 2D coordinates. A self-touching or
    /// degenerate outline still gives triangles (the clipping never stalls) but may overlap.
    /// Null for fewer than 3 points.
    /// </summary>
    public static Mesh CreateMesh(Polygon polygon)
    {
        if (polygon == null || polygon.outside == null || polygon.outside.Count < 3)
        {
            return null;
        }
        var points = polygon.outside;
        var flat = Flatten(points);
        var triangles = Triangulate(flat);

        var uvs = new List<Vector2>(flat);
        var mesh = new Mesh();
        mesh.SetVertices(new List<Vector3>(points));
        mesh.SetTriangles(triangles, 0);
        mesh.SetUVs(0, uvs);
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }

    /// <summary>
    /// The points in 2D: the coordinate along the main axis of the outline's normal (Newell's
    /// method) is dropped; an outline in the xy plane keeps (x, y).
    /// </summary>
    private static List<Vector2> Flatten(List<Vector3> points)
    {
        float nx = 0, ny = 0, nz = 0;
        for (var i = 0; i < points.Count; i++)
        {
            var a = points[i];
            var b = points[(i + 1) % points.Count];
            nx += (a.y - b.y) * (a.z + b.z);
            ny += (a.z - b.z) * (a.x + b.x);
            nz += (a.x - b.x) * (a.y + b.y);
        }
        var ax = Mathf.Abs(nx);
        var ay = Mathf.Abs(ny);
        var az = Mathf.Abs(nz);
        var flat = new List<Vector2>(points.Count);
        foreach (var p in points)
        {
            if (az >= ax && az >= ay)
                flat.Add(new Vector2(p.x, p.y));
            else if (ax >= ay)
                flat.Add(new Vector2(p.y, p.z));
            else
                flat.Add(new Vector2(p.z, p.x));
        }
        return flat;
    }

    private static float Cross(Vector2 o, Vector2 a, Vector2 b)
    {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }

    private static bool InTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
    {
        // a, b, c counter-clockwise: p is inside or on an edge when it is left of (or on) every edge.
        return Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0;
    }

    /// <summary>Whether live reflex corner k lies in the ear p, current, q (not counting copies of its corners).</summary>
    private static bool Blocks(int k, int p, int current, int q, List<Vector2> pts, bool[] removed, bool[] reflex)
    {
        if (removed[k] || !reflex[k] || k == p || k == q) return false;
        var point = pts[k];
        if (point == pts[p] || point == pts[current] || point == pts[q]) return false;
        return InTriangle(point, pts[p], pts[current], pts[q]);
    }

    /// <summary>Ear clipping over a ring of indices; returns index triples wound clockwise in 2D.</summary>
    private static List<int> Triangulate(List<Vector2> pts)
    {
        var n = pts.Count;
        var triangles = new List<int>((n - 2) * 3);

        float area = 0;
        for (var i = 0; i < n; i++)
        {
            var a = pts[i];
            var b = pts[(i + 1) % n];
            area += a.x * b.y - b.x * a.y;
        }

        // Ring of indices in counter-clockwise order.
        var ring = new List<int>(n);
        for (var i = 0; i < n; i++) ring.Add(area >= 0 ? i : n - 1 - i);

        var prev = new int[n];
        var next = new int[n];
        for (var i = 0; i < n; i++)
        {
            prev[ring[i]] = ring[(i + n - 1) % n];
            next[ring[i]] = ring[(i + 1) % n];
        }

        // Only a reflex corner can lie inside an ear of a simple polygon, so an ear test looks
        // at the reflex corners within the ear's x range (the list is sorted by x). Corners that
        // turn reflex later (only in a degenerate outline) go to a short extra list.
        var removed = new bool[n];
        var reflex = new bool[n];
        var listed = new bool[n];
        var sorted = new List<int>();
        var extra = new List<int>();
        for (var i = 0; i < n; i++)
        {
            if (Cross(pts[prev[i]], pts[i], pts[next[i]]) < 0)
            {
                reflex[i] = true;
                listed[i] = true;
                sorted.Add(i);
            }
        }
        sorted.Sort((a, b) => pts[a].x.CompareTo(pts[b].x));
        var sortedX = new float[sorted.Count];
        for (var i = 0; i < sorted.Count; i++) sortedX[i] = pts[sorted[i]].x;

        var remaining = n;
        var current = ring[0];
        var sinceLastEar = 0;
        while (remaining > 3)
        {
            var p = prev[current];
            var q = next[current];
            bool ear;
            var turn = Cross(pts[p], pts[current], pts[q]);
            if (turn < 0)
            {
                ear = false; // reflex corner
            }
            else if (turn == 0)
            {
                // A straight or doubled-back corner: dropping it removes no area.
                ear = true;
            }
            else
            {
                var a = pts[p];
                var b = pts[current];
                var c = pts[q];
                var minX = Mathf.Min(a.x, Mathf.Min(b.x, c.x));
                var maxX = Mathf.Max(a.x, Mathf.Max(b.x, c.x));
                ear = true;
                var lo = 0;
                var hi = sortedX.Length;
                while (lo < hi)
                {
                    var mid = (lo + hi) / 2;
                    if (sortedX[mid] < minX) lo = mid + 1; else hi = mid;
                }
                for (var r = lo; ear && r < sortedX.Length && sortedX[r] <= maxX; r++)
                {
                    ear = !Blocks(sorted[r], p, current, q, pts, removed, reflex);
                }
                for (var r = 0; ear && r < extra.Count; r++)
                {
                    ear = !Blocks(extra[r], p, current, q, pts, removed, reflex);
                }
            }

            if (ear || sinceLastEar > remaining)
            {
                if (turn != 0 || sinceLastEar > remaining)
                {
                    // Clockwise output: p, q, current reverses the counter-clockwise p, current, q.
                    triangles.Add(p);
                    triangles.Add(q);
                    triangles.Add(current);
                }
                next[p] = q;
                prev[q] = p;
                removed[current] = true;
                remaining--;
                sinceLastEar = 0;
                foreach (var corner in new[] { p, q })
                {
                    reflex[corner] = Cross(pts[prev[corner]], pts[corner], pts[next[corner]]) < 0;
                    if (reflex[corner] && !listed[corner])
                    {
                        listed[corner] = true;
                        extra.Add(corner);
                    }
                }
                current = q;
            }
            else
            {
                current = q;
                sinceLastEar++;
            }
        }

        var last = next[current];
        triangles.Add(prev[current]);
        triangles.Add(last);
        triangles.Add(current);
        return triangles;
    }
}
