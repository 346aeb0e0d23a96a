/*
 * A MonoBehaviour that sweeps the profile of Curve along Spline into a mesh and assigns the result
 * to mf.sharedMesh. It rebuilds once in Start, and on every Update while the application is not
 * playing, so the mesh follows edits in the editor. Modify reuses one ModifiableMesh, and clears
 * it and both cap lists before each build. It shifts the profile by ProfileOffset, takes u from
 * the profile's z and v from distance along the spline, and optionally ear-clips both ends into
 * caps. Cap flattens its points to z = 0 before triangulating them.
 */
using UnityEngine;
using Framework.Pathing;
using System.Collections.Generic;
using Framework.ViewPort2D;

namespace Framework.ProceduralGeneration.Modifiers
{
    [ExecuteInEditMode]
    public class LoftComponent : MonoBehaviour
    {
        /// <summary>
        /// The context menu entry on this field calls Modify for a manual rebuild.
        /// </summary>
        [ContextMenuItem("Upddate", "Modify")]
        public Spline Spline;
        public BezierCurve Curve;
        /// <summary>
        /// Spline length covered by one unit of v. Example: TotalLength 20, VSize 5, segs 10 gives
        /// v = 9 / 10 * 20 / 5 = 3.6 on the last ring.
        /// </summary>
        public float VSize;
        public int segs = 10;
        /// <summary>
        /// Reused across rebuilds; Modify clears it at the start of each call.
        /// </summary>
        ModifiableMesh modifiableMesh = new ModifiableMesh();

        public bool UseCap;
        public MeshRenderer mr;
        public MeshFilter mf;


        public Vector2 ProfileOffset;
        /// <summary>
        /// Mirroring negates only the x of ProfileOffset, not the profile itself; an offset of
        /// (0.5, 1) becomes (-0.5, 1).
        /// </summary>
        public bool IsMirrord;
        private List<Vector3> ToRemoveFrom = new List<Vector3>();
        private List<Vector3> CapOriList = new List<Vector3>();
        // Use this for initialization
        void Start()
        {
            Modify(); 
            
        }

        /// <summary>
        /// In play mode the mesh built in Start is kept; outside play mode it is rebuilt every
        /// frame.
        /// </summary>
        void Update()
        {
            if (!Application.isPlaying)
                Modify();
        }
        public void Modify()
        {
            // The buffers are cleared before the null check, so a missing spline or curve returns
            // before the mesh is assigned and mf keeps its old mesh.
            modifiableMesh.ClearBuffers();
            ToRemoveFrom.Clear();
            CapOriList.Clear();
            if (Spline == null || Curve == null)
                return;
            Vector3[] profile = Curve.PointsClosed;
            for (int c = 0; c < segs; c++)
            {
                float delta = c / (segs - 1f);
                Matrix4x4 localMatrix = Spline.GetMatrixLocal(Spline.TotalLength * delta);
               
                for (int i = 0; i < profile.Length; i++)
                {
                    // The offset is added in profile space before the spline frame is applied, so
                    // it moves the cross-section relative to the path.
                    Vector3 current = new Vector3(profile[i].x + ProfileOffset.x*(IsMirrord==true?-1:1), profile[i].y+ProfileOffset.y, 0);
                    modifiableMesh.VertexBuffer.Add(localMatrix.MultiplyPoint3x4(current));
                }
            }
            // Point i of ring a has index a * s + i; only edges i to i+1 are joined, and point s-1
            // is not linked back to point 0.
            int s = profile.Length;
            for (int a = 0; a < segs - 1; a++)
            {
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


            for (int x = 0; x < segs; x++)
            {
                for (int y = 0; y < s; y++)
                {
                    Vector2 v = new Vector2();
                    // The profile's z gives u, while the vertex itself was built with z = 0.
                    v.x = profile[y].z;
                    v.y = x / (float)segs * Spline.TotalLength / VSize;
                    modifiableMesh.UvBuffer.Add(v);
                }
            }

            if (UseCap)
            {
                Matrix4x4 localMatrix = Spline.GetMatrixLocal(0);
                Cap(ref modifiableMesh, localMatrix);

                localMatrix = Spline.GetMatrixLocal(Spline.TotalLength);
                Cap(ref modifiableMesh, localMatrix);
            }
            // When ToMesh yields null, mf keeps its previous mesh.
            Mesh m = modifiableMesh.ToMesh();
            if (m == null)
                return;
            m.RecalculateNormals();
           
            
            // mf must be assigned; each rebuild replaces its sharedMesh.
            mf.sharedMesh = m;
        }

        /// <summary>
        /// Ear-clips the end profile into triangles and appends three new vertices per triangle
        /// after the tube vertices.
        /// </summary>
        void Cap(ref ModifiableMesh modifiableMesh, Matrix4x4 matrixCap)
        {
            ToRemoveFrom.Clear();
            Vector3[] capBuffer = Curve.Points;
            for (int i = 0; i < capBuffer.Length; i++)
            {
                capBuffer[i] = matrixCap.MultiplyPoint(capBuffer[i]);
                // z is zeroed after the transform, so the XY ear test works on the projected shape
                // and the cap vertices sit at z = 0.
                capBuffer[i].z = 0;
            }
            CapOriList.Clear();
            CapOriList.AddRange(capBuffer);
            ToRemoveFrom.AddRange(capBuffer);
            // A polygon with fewer than 3 points gets no cap.
            if (ToRemoveFrom.Count < 3)
                return;
            int count = 0;
            int triCount = 0;
            int start = modifiableMesh.VertexBuffer.Count;
            while (ToRemoveFrom.Count > 3)
            {
                count++;
                // After 100 passes the loop stops. The triangles already appended still get their
                // indices and uvs below.
                if (count > 100)
                    break;
                for (int i = 0; i < ToRemoveFrom.Count; i++)
                {
                    int j = i == 0 ? ToRemoveFrom.Count - 1 : i - 1;
                    int k = i == ToRemoveFrom.Count - 1 ? 0 : i + 1;
                    Vector3 v = ToRemoveFrom[i];
                    Vector3 vj = ToRemoveFrom[j];
                    Vector3 vk = ToRemoveFrom[k];
                    // Vector3.Angle is in 0 to 180 and turns negative when cross.z > 0. A corner
                    // is clipped only when cross.z <= 0, the angle is nonzero and no other
                    // original point lies inside its triangle.
                    float angle = Vector3.Angle(vj - v, vk - v);
                    Vector3 cross = Vector3.Cross(vj - v, vk - v);
                    if (cross.z > 0)
                        angle = -angle;
                    bool isReflex = angle > 0;
                    if (!isReflex) continue;
                    bool intersect = false;
                    for (int o = 0; o < CapOriList.Count; o++)
                    {
                        Vector3 n = CapOriList[o];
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

                        // The vertex that shifts into slot i is skipped until the next pass.
                        ToRemoveFrom.RemoveAt(i);
                    }
                }
            }
            // The remaining triangle is emitted in reverse order, 2, 1, 0.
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

            // The indices run in sequence from start, and every cap vertex gets the uv (0.5, 0.5).
            for (int i = 0; i < triCount; i++)
            {
                modifiableMesh.IndexBuffer.Add(start + i);
                modifiableMesh.UvBuffer.Add(new Vector2(0.5f, 0.5f));
            }
        }
    }
}
