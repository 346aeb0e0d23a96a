/*
 * Scatters random prefab instances over the surface of a MeshFilter's mesh and merges them into
 * one combined object. Start picks a count and calls Generate on its own MeshFilter when
 * GenerateOnStart is set. Generate picks a random triangle for each instance and interpolates
 * position, normal and tangent inside it. It orients the instance from these with random blending,
 * offsets it along the normal and randomizes its scale. Instances go under a temporary parent,
 * MeshCombiner.CombineChildren merges that parent, the result is reparented here, and the
 * temporary object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Framework.ProceduralGeneration
{
    public class ScatterComponenet : MonoBehaviour
    {
        public int CountMin;
        public int CountMax;

        public List<GameObject> objects = new List<GameObject>();

        public float PositionOffset;
        [Range(0, 1)]
        public float UseNormals;

        [Range(0, 10)]
        public float ScaleRandomness;


        [Range(0, 1)]
        public float RotRandomness;

        public bool GenerateOnStart = true;

        // Use this for initialization
        void Start()
        {

            // The int overload excludes CountMax, so the count falls in CountMin to CountMax - 1;
            // equal bounds give CountMin. The draw happens even when nothing is generated.
            int c = Random.Range(CountMin, CountMax);
            if(GenerateOnStart)
            Generate(c, GetComponent<MeshFilter>());
        }
        public void Generate(int count, MeshFilter target)
        {
            // The mesh needs normals and tangents for every vertex, because they are read with the
            // same indices as the positions.
            int[] triangles =target. sharedMesh.triangles;
            Vector3[] verts = target.sharedMesh.vertices;
            Vector3[] normals = target.sharedMesh.normals;
            Vector4[] tangents = target.sharedMesh.tangents;

            GameObject empty = new GameObject("Scatter_" + name);
            empty.transform.parent = transform;

            for (int i = 0; i < count; i++)
            {
                // A random triangle number is times 3, so tIndex is the first of that triangle's
                // three indices.
                int tIndex = Random.Range(0, triangles.Length / 3) * 3;
                int p1 = triangles[tIndex + 0];
                int p2 = triangles[tIndex + 1];
                int p3 = triangles[tIndex + 2];

                Vector3 v1 = verts[p1];
                Vector3 v2 = verts[p2];
                Vector3 v3 = verts[p3];

                Vector3 nv1 = normals[p1];
                Vector3 nv2 = normals[p2];
                Vector3 nv3 = normals[p3];

                Vector3 tv1 = tangents[p1];
                Vector3 tv2 = tangents[p2];
                Vector3 tv3 = tangents[p3];

                // The nested lerp keeps the point inside the triangle. With both values 0.5 the
                // weights are 0.25, 0.25 and 0.5. The normal and tangent draw their own random
                // weights, so they do not match the position's weights.
                Vector3 v = Vector3.Lerp(Vector3.Lerp(v1, v2, Random.value), v3, Random.value);
                Vector3 nv = Vector3.Lerp(Vector3.Lerp(nv1, nv2, Random.value), nv3, Random.value);
                Vector3 tv = Vector3.Lerp(Vector3.Lerp(tv1, tv2, Random.value), tv3, Random.value);

                int targetObj = Random.Range(0, objects.Count);
                GameObject g = Instantiate(objects[targetObj]);
                g.name = "Scatter" + objects[targetObj].name;
                Vector3 pos = target.transform.TransformPoint(v);
                Vector3 t = target.transform.TransformDirection(tv);
                Vector3 n = target.transform.TransformDirection(nv);
                // The tangent becomes forward and the normal up, both in world space.
                Quaternion q = Quaternion.LookRotation(t, n);
                // UseNormals 0 keeps the prefab's own rotation and 1 aligns it fully to the
                // surface frame; RotRandomness then blends toward a random rotation.
                Quaternion q2 = Quaternion.Lerp(g.transform.rotation, q, UseNormals);
                g.transform.rotation = Quaternion.Lerp(q2, RandomQuat(), RotRandomness);
                g.transform.position = pos + n * PositionOffset;
                // The scale factor lies in 1 ± ScaleRandomness; 0.5 gives 0.5 to 1.5.
                g.transform.localScale *= 1 + (Random.value * 2 - 1) * ScaleRandomness;
                g.transform.parent = empty.transform;
            }
            Transform combined = MeshCombiner.CombineChildren(empty.transform);
            combined.parent = transform;
            combined.name = "CombinedScatter_" + name;
            // The individual instances go with the temporary parent, and only the combined result
            // remains.
            Destroy(empty);
        }

        /// <summary>
        /// Builds a rotation from a random forward and a random up, each normalized from components
        /// in -1 to 1.
        /// </summary>
        Quaternion RandomQuat()
        {
            float x = Random.value * 2 - 1;
            float y = Random.value * 2 - 1;
            float z = Random.value * 2 - 1;
            Vector3 forward = new Vector3(x, y, z).normalized;

            float x1 = Random.value * 2 - 1;
            float y1 = Random.value * 2 - 1;
            float z1 = Random.value * 2 - 1;
            Vector3 up = new Vector3(x1, y1, z1).normalized;
            return Quaternion.LookRotation(forward, up);

        }

    }
}
