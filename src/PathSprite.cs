/*
 * Turns a closed loop of Bezier-linked points into a mesh for the MeshFilter. RebuildPoints
 * samples each segment into a polyline. RebuildMesh builds from that polyline a textured edge
 * strip with EdgeCollider2D points, a filled interior, or both as two submeshes. Edge pieces
 * appear only on steps whose heading lies within startEdgeRange..endEdgeRange, and with
 * buildBottom off the samples of the last three segments get no edge or collider. Materials come
 * from a static cache shared by all instances, and each rebuild frees the mesh it replaces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[DisallowMultipleComponent]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class PathSprite : MonoBehaviour
{
    /// <summary>
    /// The default shape is a 3×2 loop of four points; tangent offsets are relative to each point's
    /// position, and the last point connects back to the first.
    /// </summary>
    public List<PathPoint> points = new List<PathPoint>
    {
        new PathPoint(new Vector2(-1.5f, 1f), new Vector2(-PATHSPRITE_DEFAULT_CONTROLPOINT_DISTANCE, 0f), new Vector2(PATHSPRITE_DEFAULT_CONTROLPOINT_DISTANCE, 0f)),
        new PathPoint(new Vector2(1.5f, 1f), new Vector2(-PATHSPRITE_DEFAULT_CONTROLPOINT_DISTANCE, 0f), new Vector2(PATHSPRITE_DEFAULT_CONTROLPOINT_DISTANCE, 0f)),
        new PathPoint(new Vector2(1.5f, -1f), new Vector2(PATHSPRITE_DEFAULT_CONTROLPOINT_DISTANCE, 0f), new Vector2(-PATHSPRITE_DEFAULT_CONTROLPOINT_DISTANCE, 0f)),
        new PathPoint(new Vector2(-1.5f, -1f), new Vector2(PATHSPRITE_DEFAULT_CONTROLPOINT_DISTANCE, 0f), new Vector2(-PATHSPRITE_DEFAULT_CONTROLPOINT_DISTANCE, 0f))
    };

    public Texture edgeTexture;
    public Texture fillTexture;

    /// <summary>
    /// Collider points are moved by this distance along the edge's width direction; see the
    /// collider step for a worked value.
    /// </summary>
    public float colliderOffset = -0.5f;

    /// <summary>
    /// This is the world-space width of the edge strip, and it also sets how far one texture repeat
    /// stretches along it.
    /// </summary>
    public float edgeThickness = 1.1f;

    /// <summary>
    /// Target spacing between sampled points in world units; a smaller value gives more vertices.
    /// </summary>
    public float resolution = 0.5f;

    /// <summary>
    /// This is the fill material's texture scale; its y value is multiplied by the fill texture's
    /// width/height ratio.
    /// </summary>
    public float tilingScale = 1f;

    public Vector2 tilingOffset = Vector2.zero;

    /// <summary>
    /// These bound the heading in degrees, compared with a 0.001 tolerance, for which a polyline
    /// step gets an edge piece; heading 0 points to +y and 90 to +x, so the default 0..180 covers
    /// steps moving rightward or straight up or down.
    /// </summary>
    public float startEdgeRange;
    public float endEdgeRange = 180f;

    /// <summary>
    /// When false, the last three segments get no edge pieces or collider points, and the collider
    /// loop is not closed.
    /// </summary>
    public bool buildBottom = true;

    private Shader _shader;

    private static float PATHSPRITE_DEFAULT_CONTROLPOINT_DISTANCE = 0.5f;
    /// <summary>
    /// This points along -z, so crossing it with a heading gives the sideways width direction in
    /// the XY plane.
    /// </summary>
    private static Vector3 PATHSPRITE_UP_NORMAL = new Vector3(0f, 0f, -1f);

    /// <summary>
    /// Skipped samples use this heading for their width offsets instead of their own.
    /// </summary>
    public Vector3 lastEdgeSegmentDirection = new Vector3(1f, 0f, 0f);

    /// <summary>
    /// Shared by all instances and keyed by texture, tiling scale and offset, so sprites with the
    /// same texture and tiling use one material.
    /// </summary>
    private static Dictionary<(Texture, Vector2, Vector2), Material> materialCache = new Dictionary<(Texture, Vector2, Vector2), Material>();

    [HideInInspector]
    public bool built;

    [HideInInspector]
    public int lastSelectedPathPointIndex;

    #region private
    /// <summary>
    /// This is the sampled outline of the whole loop, in order; RebuildPoints fills it and
    /// RebuildMesh reads it.
    /// </summary>
    private readonly List<Vector3> _polyPoints = new List<Vector3>();
    /// <summary>
    /// Holds indices into _polyPoints whose edge piece and collider point are left out.
    /// </summary>
    private readonly List<int> _skipList = new List<int>();
    private int _fromIndex;
    private int _toIndex;
    #endregion



    /// <summary>
    /// Each segment is sampled at roughly resolution spacing, from t=0 up to but not including t=1,
    /// because the next segment's first sample is that end point. Example: a segment 3.2 long at
    /// resolution 0.5 gives ceil(6.4) = 7 samples at t = 0, 1/7 … 6/7, while a zero-length segment
    /// gives none.
    /// </summary>
    public void RebuildPoints(PathPoint modifiedPoint = null)
    {
        _fromIndex = 0;
        _toIndex = points.Count();

        _polyPoints.Clear();
        _skipList.Clear();

        for (var i = _fromIndex; i < _toIndex; i++)
        {
            var p = points[i];
            var p0 = p.position;
            
            var j = i + 1;

            if (j > points.Count() - 1)
                j = 0;

            var e = points[j];
            var p1 = e.position;

            // A disabled control point collapses onto its own anchor.
            var c0 = (p.disableOutControlPoint ? Vector2.zero : p.outControlPoint) + p0;
            var c1 = (e.disableInControlPoint ? Vector2.zero : e.inControlPoint) + p1;

            // 0.05 gives the curve 20 chord steps for its length table.
            var bezier = new PathSpriteBezier(p0, c0, c1, p1, 0.05f);

            var passes = Mathf.CeilToInt(bezier.length / resolution);
            
            for (var pass = 0; pass < passes; pass++)
            {
                var point = bezier.Point((1f / passes) * pass);
                
                _polyPoints.Add(point);
            }

            CalculateSkipPoints(p, i, passes);
        }
    }
    /// <summary>
    /// Returns early unless buildBottom is off and the segment is one of the last three; otherwise
    /// it marks indices from one past this segment's first sample upward, continuing the run left
    /// by the previous segment.
    /// </summary>
    private void CalculateSkipPoints(PathPoint point, int index, int passes)
    {
        if (index < points.Count() - 3 || buildBottom) return;

        var baseIndex = _polyPoints.Count() - passes;
        var toApply = Enumerable.Range(baseIndex + 1, _polyPoints.Count() - baseIndex);

        _skipList.AddRange(toApply);
    }

    /// <summary>
    /// Call this after points change. RebuildPoints refreshes _polyPoints and _skipList first, then
    /// the edge mesh, fill mesh and materials are built from them and assigned to the MeshFilter
    /// and MeshRenderer.
    /// </summary>
    public void RebuildMesh(PathPoint modifiedPoint = null)
    {
        RebuildPoints(modifiedPoint);

        Material edgeMaterial = null;
        Material fillMaterial = null;

        if (_shader == null)
            _shader = Shader.Find("RoadWarriors/RWSprite");

        Mesh edgeMesh = null;
        Mesh fillMesh = null;

        if (edgeTexture != null)
        {
            // The null check also catches cached materials that have since been destroyed, and
            // replaces them. The edge keeps the material's default tiling.
            var edgeKey = (edgeTexture, Vector2.one, Vector2.zero);
            if (materialCache.ContainsKey(edgeKey) && materialCache[edgeKey] != null)
            {
                edgeMaterial = materialCache[edgeKey];
            }
            else
            {
                edgeMaterial = new Material(_shader);
                materialCache[edgeKey] = edgeMaterial;
            }
            
            var colliderPoints = new List<Vector2>();
            var edgePoints = new List<Vector3>();
            var trianglePoints = new List<int>();
            var uvPoints = new List<Vector2>();

            float textureWidth = edgeTexture.width;
            float textureHeight = edgeTexture.height;

            // Texture height spans the strip width, so one repeat covers
            // textureWidth/textureHeight × edgeThickness along the edge; a 256×64 texture at
            // thickness 1.1 repeats every 4.4 units.
            var tilingFactor = textureHeight / edgeThickness;

            // tiling advances with the distance covered along the edge
            var tileDist = 0f;

            // Offsets of the last edge's vertex pair from its point
            Vector3[] savedQuad = null;

            // Tracking whether in an edgeless segment
            var IsCurrentlyPending = false;

            for (var i = 0; i < _polyPoints.Count(); i++)
            {
                var point0 = _polyPoints[i];

                var j = i + 1;

                if (j > _polyPoints.Count() - 1)
                    j = 0;

                var point1 = _polyPoints[j];


                // Direction of the line
                var dir = point1 - point0;
                dir.Normalize();

                // Skipped samples, and the sample just before them, use the fixed heading, so
                // their width offsets do not follow the curve.
                if (_skipList.Contains(i) || _skipList.Contains(i + 1))
                    dir = lastEdgeSegmentDirection;

                // With heading (1,0,0) and thickness 1.1, widthVec is (0,-0.55,0).
                var widthVec = Vector3.Cross(PATHSPRITE_UP_NORMAL, dir);
                widthVec *= edgeThickness / 2f;

                // Zeroing z removes the normal term, leaving each vertex offset by ±widthVec in
                // the XY plane.
                var topLeftPoint = widthVec + PATHSPRITE_UP_NORMAL * edgeThickness;
                topLeftPoint.z = 0f;
                

                var topRightPoint = -widthVec + PATHSPRITE_UP_NORMAL * edgeThickness;
                topRightPoint.z = 0f;


                // Get index of the current bottom right vertex before adding new ones, for use later in the triangles calculation [3]
                var oldEdgePointsCount = edgePoints.Count;

                // Atan2(dx, dy) measures the heading clockwise from +y: a step to the right gives
                // 90° and a step to the left -90°, so with the default range only the former gets
                // an edge.
                var angle = Mathf.Atan2(point1.x - point0.x, point1.y - point0.y);
                var deg = angle * Mathf.Rad2Deg;

                var edgeRange = (_Utils_Float.FastApproximately(deg, startEdgeRange, 0.001f) || deg > startEdgeRange)
                                    && (_Utils_Float.FastApproximately(deg, endEdgeRange, 0.001f) || deg < endEdgeRange);

                // Each edge adds a vertex pair and two triangles that reach forward to the next
                // pair, which the next edge, the gap closure below or the final cap supplies.
                if (edgeRange && !_skipList.Contains(i))
                {
                    // new edge
                    var sq = new[]{point0 + topLeftPoint, point0 + topRightPoint};
                    savedQuad = new[]{topLeftPoint, topRightPoint};
                    
                    edgePoints.AddRange(sq);

                    var uvs = new[] {new Vector2(tileDist, 0f), new Vector2(tileDist, 1f)};
                    uvPoints.AddRange(uvs);

                    // Example with the 256×64 texture: a step 0.5 long advances u by 0.5/256 ×
                    // 58.18 ≈ 0.114.
                    var tilingDelta = Vector2.Distance(point1, point0) / textureWidth * tilingFactor;
                    tileDist += tilingDelta;

                    // Build the triangles of the new edge
                    var triangles = new[] { oldEdgePointsCount, oldEdgePointsCount + 1, oldEdgePointsCount + 2, oldEdgePointsCount + 1, oldEdgePointsCount + 3, oldEdgePointsCount + 2 };
                    trianglePoints.AddRange(triangles);
                    
                    IsCurrentlyPending = false;
                }
                else
                {
                    // At the first point of a gap, where the last edge ends, a pair with that
                    // edge's offsets is appended, so its pending triangles end on it instead of
                    // reaching across the gap. Later gap points add nothing, and so does a gap
                    // before any edge.
                    if (!IsCurrentlyPending && savedQuad != null)
                    {
                        // Pending quad
                        edgePoints.AddRange(new[]{point0 + savedQuad[0], point0 + savedQuad[1]});
                    
                        var uvs = new[] {new Vector2(tileDist, 0f), new Vector2(tileDist, 1f)};
                        uvPoints.AddRange(uvs);
                    }
                    // Doesn't add anything to the triangle tracking
                    IsCurrentlyPending = true;
                }


                // Collider
                if (!_skipList.Contains(i))
                {
                    // The cast drops z; with heading (1,0) and offset -0.5, the collider point
                    // sits 0.5 above the outline point.
                    var colliderPoint = (Vector2)(point0 + PATHSPRITE_UP_NORMAL * edgeThickness + widthVec.normalized * colliderOffset);
                    colliderPoints.Add(colliderPoint);
                }
                
                // Cap the last edge right up; with no edge at all there is nothing to cap
                if (i == _polyPoints.Count() - 1 && edgePoints.Count > 0)
                {
                    // Calculate the last edge
                    oldEdgePointsCount = edgePoints.Count;

                    // Copies the first pair with u set to the accumulated distance, so the last
                    // pending triangles and the closing quad join the start without the texture
                    // jumping back to u 0.
                    edgePoints.AddRange(new[]{edgePoints[0], edgePoints[1]});
                    
                    uvPoints.AddRange(new[]{new Vector2(tileDist, 0f), new Vector2(tileDist, 1f)});

                    // ReSharper disable once Unity.InefficientPropertyAccess
                    trianglePoints.AddRange(new[] { oldEdgePointsCount, oldEdgePointsCount+1, 0, oldEdgePointsCount+1, 0, 1 });
                    
                    // The first collider point is repeated to close the loop only when buildBottom
                    // is on and the loop ends on an edge.
                    if(!IsCurrentlyPending && buildBottom)
                        colliderPoints.Add(colliderPoints.First());
                }
            }

            edgeMesh = new Mesh();

            edgeMesh.SetVertices(edgePoints);
            edgeMesh.SetTriangles(trianglePoints, 0);
            edgeMesh.SetUVs(0, uvPoints);
            edgeMesh.RecalculateNormals();
            edgeMesh.RecalculateBounds();

            var edgeCollider = GetComponent<EdgeCollider2D>();

            if (edgeCollider != null)
            {
                edgeCollider.points = colliderPoints.ToArray();
            }
        }

        if (fillTexture != null)
        {
            // Get ratio of width to height
            var textureRatio = (float)fillTexture.width / (float)fillTexture.height;
            // Example: a 512×256 fill texture with tilingScale 1 gives scale (1, 2); the tiling
            // offset is stored negated.
            var fillKey = (fillTexture, new Vector2(tilingScale, tilingScale * textureRatio), -tilingOffset);
            if (materialCache.ContainsKey(fillKey) && materialCache[fillKey] != null)
            {
                fillMaterial = materialCache[fillKey];
            }
            else
            {
                fillMaterial = new Material(_shader);
                materialCache[fillKey] = fillMaterial;
            }
            
            // The full sampled outline, skipped samples included, is the polygon Poly2Mesh
            // triangulates for the fill.
            var polygon = new Poly2Mesh.Polygon {outside = _polyPoints};

            fillMesh = Poly2Mesh.CreateMesh(polygon);

            fillMaterial.mainTextureScale = fillKey.Item2;
            fillMaterial.mainTextureOffset = fillKey.Item3;
        }

        Mesh mesh = null;

        if (edgeMesh != null && fillMesh != null)
        {

            var combine = new CombineInstance[2];
            combine[0].mesh = fillMesh;
            combine[1].mesh = edgeMesh;

            mesh = new Mesh();
            // Passing false for mergeSubMeshes keeps fill as submesh 0 and edge as submesh 1,
            // matching the sharedMaterials order below; false for useMatrices leaves the vertices
            // as they are.
            mesh.CombineMeshes(combine, false, false);


            // Destroy only works in play mode, DestroyImmediate outside it; the source meshes are
            // not needed once merged.
            if (Application.isPlaying)
            {
                Destroy(fillMesh);
                Destroy(edgeMesh);
            }
            else
            {
                DestroyImmediate(fillMesh);
                DestroyImmediate(edgeMesh);
            }


            edgeMaterial.mainTexture = edgeTexture;
            fillMaterial.mainTexture = fillTexture;

            GetComponent<MeshRenderer>().sharedMaterials = new[] {fillMaterial, edgeMaterial};
        }
        else if (edgeMesh != null)
        {
            mesh = edgeMesh;
            
            edgeMaterial.mainTexture = edgeTexture;
            GetComponent<MeshRenderer>().sharedMaterials = new[] {edgeMaterial};
        }
        else if (fillMesh != null)
        {
            mesh = fillMesh;
            
            fillMaterial.mainTexture = fillTexture;
            GetComponent<MeshRenderer>().sharedMaterials = new[] {fillMaterial};
        }


        // Every rebuild assigns a new mesh and frees the one it replaces. With neither texture
        // set, mesh is null and the filter is cleared.
        var oldMesh = GetComponent<MeshFilter>().sharedMesh;
        if (oldMesh != null)
        {
            if (Application.isPlaying)
                Destroy(oldMesh);
            else
                DestroyImmediate(oldMesh);
        }
        GetComponent<MeshFilter>().sharedMesh = mesh;
    }





    /// <summary>
    /// In play mode the current mesh is freed when the component is disabled; outside play mode it
    /// stays on the filter.
    /// </summary>
    private void OnDisable()
    {
        if (Application.isPlaying)
        {
            Destroy(GetComponent<MeshFilter>().sharedMesh);
        }
    }
}
