/*
 * Builds a tube-like mesh by sweeping the profile of Curve along Spline and replaces whatever the
 * incoming mesh held. Modify places segs rings of profile points at even steps along the spline.
 * It then joins neighbouring rings with two triangles per profile edge and lays out one uv per
 * ring vertex in the same order. When UseCap is set, Cap ear-clips the profile at each end. Cap
 * appends its own vertices after the tube's, and indexes them in sequence from that start.
 * ToRemoveFrom is the working polygon for one Cap call and is cleared at the start of each call.
 */
using UnityEngine;
using Framework.Pathing;
using System.Collections.Generic;
using Framework.ViewPort2D;

namespace Framework.ProceduralGeneration.Modifiers
{
    [System.Serializable]
    public class Loft : Modifier
    {
        public Spline Spline;
        public BezierCurve Curve;
        public int p;
        /// <summary>
        /// Number of rings along the spline; the first ring sits at distance 0 and the last at
        /// TotalLength.
        /// </summary>
        public int segs = 10;
        public bool UseCap = true;
        public List<Vector3> ToRemoveFrom = new List<Vector3>();
        public Loft()
        {
            Name = "Loft";
            Enable = true;
        }
        public override void Modify(ref ModifiableMesh modifiableMesh)
        {
            // Returns before clearing, so without a spline or curve the incoming mesh passes
            // through unchanged.
            if (Spline == null || Curve == null)
                return;
            modifiableMesh.ClearBuffers();
            Vector3[] profile = Curve.PointsClosed;
            for (int c = 0; c < segs; c++)
            {
                // delta runs from 0 to 1 inclusive; with segs = 10, c = 9 gives 9 / 9 = 1, which
                // is the spline end.
                float delta = c / (segs - 1f);
                Matrix4x4 localMatrix = Spline.GetMatrixLocal(Spline.TotalLength * delta);
                 
                for (int i = 0; i < profile.Length; i++)
                {
                    // Profile z is dropped, so the profile lies in the local XY plane of the
                    // spline frame at that distance.
                    Vector3 current = new Vector3(profile[i].x, profile[i].y, 0);
                    modifiableMesh.VertexBuffer.Add(localMatrix.MultiplyPoint3x4(current));
                }
            }
            // Ring a starts at vertex a * s, so point i of ring a has index a * s + i.
            int s = profile.Length;
            for (int a = 0; a < segs - 1; a++)
            {
                // Only edges i to i+1 are joined; no quad links point s-1 back to point 0.
                for (int i = 0; i < s - 1; i++)
                {
                    // Example with s = 4, a = 0, i = 0: the triangles are (0, 1, 4) and (1, 5, 4).
                    int p0 = a * s + i;
                    int p1 = a * s + i + 1;
                    int p2 = (a + 1) * s + i;
                    int p3 = a * s + i + 1;
                    int p4 = (a + 1) * s + i + 1;
                    int p5 = (a + 1) * s + i;
                    modifiableMesh.IndexBuffer.Add(p0);
                    modifiableMesh.IndexBuffer.Add(p1);
                    modifiableMesh.IndexBuffer.Add(p2);
                    modifiableMesh.IndexBuffer.Add(p3);
                    modifiableMesh.IndexBuffer.Add(p4);
                    modifiableMesh.IndexBuffer.Add(p5);
                }
            }


            // The uvs follow the same ring-major order as the vertices. u = y / s and v = x /
            // segs, so the largest values are (s-1)/s and (segs-1)/segs, never 1.
            for (int x = 0; x < segs; x++)
            {
                for (int y = 0; y < s; y++)
                {
                    Vector2 v = new Vector2();
                    v.x = y / (float)s;
                    v.y = x / (float)segs;
                    modifiableMesh.UvBuffer.Add(v);
                }
            }

            if (UseCap)
            {
                // The caps are built after the tube indices, so their vertices start at the
                // current end of VertexBuffer.
                Matrix4x4 localMatrix = Spline.GetMatrixLocal(0);
                Cap(ref modifiableMesh, localMatrix);

                localMatrix = Spline.GetMatrixLocal(Spline.TotalLength);
                Cap(ref modifiableMesh, localMatrix);
            }
        }

        /// <summary>
        /// Ear-clips the profile, transformed by matrixCap, into triangles and appends three fresh
        /// vertices per triangle; no vertex is shared with the tube.
        /// </summary>
        void Cap(ref ModifiableMesh modifiableMesh, Matrix4x4 matrixCap)
        {
            ToRemoveFrom.Clear();
            // Uses Points rather than PointsClosed, and MultiplyPoint keeps the transformed z.
            Vector3[] capBuffer = Curve.Points;
            for (int i = 0; i < capBuffer.Length; i++)
            {
                capBuffer[i] = matrixCap.MultiplyPoint(capBuffer[i]);
            }
            List<Vector3> capOriList = new List<Vector3>();
            capOriList.AddRange(capBuffer);
            ToRemoveFrom.AddRange(capBuffer);
            // A polygon with fewer than 3 points gets no cap.
            if (ToRemoveFrom.Count < 3)
                return;
            int count = 0;
            int triCount = 0;
            int start = modifiableMesh.VertexBuffer.Count;
            // The 100-pass limit stops the loop when no ear can be found. The triangles already
            // added are kept and still get their indices and uvs below.
            while (ToRemoveFrom.Count>3)
            {
                count++;
                if (count > 100)
                    break;
                for (int i = 0; i < ToRemoveFrom.Count; i++)
                {
                    // j and k are the previous and next polygon indices, with wrap-around at both
                    // ends.
                    int j = i == 0 ? ToRemoveFrom.Count - 1 : i - 1;
                    int k = i == ToRemoveFrom.Count - 1 ? 0 : i + 1;
                    Vector3 v = ToRemoveFrom[i];
                    Vector3 vj = ToRemoveFrom[j];
                    Vector3 vk = ToRemoveFrom[k];
                    // Vector3.Angle is in 0 to 180. The angle turns negative when cross.z > 0, so
                    // a corner passes only when cross.z <= 0 and the angle is nonzero. The XY
                    // winding of the cap therefore decides which corners qualify.
                    float angle = Vector3.Angle(vj - v, vk - v);
                    Vector3 cross = Vector3.Cross(vj - v, vk - v);
                    if (cross.z > 0)
                        angle = -angle;
                    bool isReflex = angle > 0;
                    if (!isReflex) continue;
                    bool intersect = false;
                    // Every original point is tested, not only the points that remain; points
                    // equal to a corner of the triangle are skipped.
                    for (int o = 0; o < capOriList.Count; o++)
                    {
                        Vector3 n = capOriList[o];
                        if (n == v || n == vj || n == vk)
                            continue;
                        intersect = Math2D.PointTriangleIntersection(n, v, vj, vk);
                        if (intersect)
                        {
                            intersect = true;
                            break;
                        }
                    }
                    if (intersect == false)
                    {

                        modifiableMesh.VertexBuffer.Add(v);
                        modifiableMesh.VertexBuffer.Add(vj);
                        modifiableMesh.VertexBuffer.Add(vk);
                        triCount += 3;
                        
                        // After RemoveAt the next vertex shifts into slot i and i++ skips it this
                        // pass; j and k are recomputed from the new count.
                        ToRemoveFrom.RemoveAt(i);
                    }
                }
            }
            // The last three points are added in reverse order, 2, 1, 0.
            if (ToRemoveFrom.Count == 3)
            {
                modifiableMesh.VertexBuffer.Add(ToRemoveFrom[2]);
                modifiableMesh.VertexBuffer.Add(ToRemoveFrom[1]);
                modifiableMesh.VertexBuffer.Add(ToRemoveFrom[0]);
                triCount += 3;
                ToRemoveFrom.RemoveAt(0);
                ToRemoveFrom.RemoveAt(0);
                ToRemoveFrom.RemoveAt(0);
            }

            // Each cap vertex is its own index from start upward, with a constant uv at the
            // texture centre.
            for (int i = 0; i < triCount; i++)
            {
                modifiableMesh.IndexBuffer.Add(start + i);
                modifiableMesh.UvBuffer.Add(new Vector2(0.5f, 0.5f));
            }
        }
    }
}
