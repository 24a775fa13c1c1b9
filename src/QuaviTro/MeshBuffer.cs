/*
 * Collects vertex, normal, UV and triangle-index data in reusable lists and copies it into a Mesh.
 * AddVert appends to the three per-vertex lists together, so they stay the same length. AddTri
 * takes indices into those vertices. Reset clears everything so the next mesh can reuse the lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuaviTro
{
    public class MeshBuffer
    {
        public readonly List<Vector3> Verts;
        public readonly List<Vector3> Normals;
        public readonly List<Vector2> UVs;
        public readonly List<int> Tris;


        public MeshBuffer()
        {
            Verts = new List<Vector3>();
            Normals = new List<Vector3>();
            UVs = new List<Vector2>();
            Tris = new List<int>();
        }


        public void Reset()
        {
            Verts.Clear();
            Normals.Clear();
            UVs.Clear();
            Tris.Clear();
        }


        public void AddVert(Vector3 v, Vector3 norm, Vector2 uv)
        {
            Verts.Add(v);
            Normals.Add(norm);
            UVs.Add(uv);
        }


        /// <summary>
        /// Indices count AddVert calls since the last Reset, starting at 0. The order of a, b and c
        /// sets which side the triangle faces.
        /// </summary>
        public void AddTri(int a, int b, int c)
        {
            Tris.Add(a);
            Tris.Add(b);
            Tris.Add(c);
        }


        public void SetMeshProps(Mesh m)
        {
            m.SetVertices(Verts);
            m.SetNormals(Normals);
            m.SetUVs(0, UVs);
            // Triangles are set after vertices because Unity checks the indices against the
            // current vertex count.
            m.SetTriangles(Tris, 0);
            m.RecalculateBounds();
        }
    }
}
