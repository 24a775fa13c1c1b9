/*
 * Builds a grid terrain mesh whose vertex heights are random values from 0 to 1. TerrainParams
 * holds the grid size, the cell size and a (Size.X+1) by (Size.Y+1) corner-height array that
 * InitCells fills. On each enable, DynTerrain adds a MeshFilter and MeshRenderer if they are
 * missing, refills the heights and rebuilds the mesh. Each cell gets its own four vertices and two
 * triangles in a MeshBuffer, which is then written into the filter's shared mesh; an existing
 * shared mesh is cleared and reused.
 */
using System;
using UnityEngine;
using QuaviTro;

namespace QuaviTro
{
    [Serializable]
    public class TerrainParams
    {
        public Vec2i Size;
        public float CellSize = 1;
        private float[] VertexHeight;

        /// <summary>
        /// Heights are stored per grid corner, one column of x after another: with Size.Y = 2 each
        /// column holds 3 corners, so corner (2,1) is index 2*3+1 = 7. This only works after
        /// InitCells has created the array.
        /// </summary>
        public float GetVertexHeight(int x, int y) { return VertexHeight[x * (Size.Y + 1) + y]; }

        public void InitCells()
        {
            VertexHeight = new float[(Size.X + 1) * (Size.Y + 1)];

            for (var i = 0; i < VertexHeight.Length; ++i)
            {
                VertexHeight[i] = UnityEngine.Random.value;
            }
        }

        /// <summary>
        /// Adds the grid dimensions, the cell size and every height into one float, so two
        /// different terrains can produce the same sum.
        /// </summary>
        public float CalculateChecksum()
        {
            float checksum = 0f;
            checksum += Size.X + Size.Y;
            checksum += CellSize;
            for (var i = 0; i < VertexHeight.Length; ++i)
            {
                checksum += VertexHeight[i];
            }
            return checksum;
        }

    }//class TerrainParams

    public class DynTerrain : MonoBehaviour
    {
        [SerializeField]
        private Material _Material;

        [SerializeField]
        private TerrainParams _TerrainParams;

        [NonSerialized]
        private MeshFilter _Filter;
        [NonSerialized]
        private MeshRenderer _Renderer;

        void OnEnable()
        {
            _Filter = GetComponent<MeshFilter>();
            if (_Filter == null)
                _Filter = gameObject.AddComponent<MeshFilter>();

            _Renderer = GetComponent<MeshRenderer>();
            if (_Renderer == null)
                _Renderer = gameObject.AddComponent<MeshRenderer>();

            _Renderer.sharedMaterial = _Material;

            // Heights must be set before the mesh is built, because GetVertexHeight reads the
            // array.
            _TerrainParams.InitCells();
            GenerateMesh();
        }

        void GenerateMesh()
        {
            MeshBuffer mb = new MeshBuffer();
            for (int x = 0; x < _TerrainParams.Size.X; ++x)
            {
                for (int y = 0; y < _TerrainParams.Size.Y; ++y)
                {
                    AddCellVerts(mb, x, y);
                    AddCellTris(mb, x, y);
                }
            }

            SetMesh(mb);
        }

        void SetMesh(MeshBuffer mb)
        {
            // The existing shared mesh is cleared and refilled, so a second enable does not
            // allocate another Mesh.
            var mesh = _Filter.sharedMesh;

            if (mesh == null)
            {
                mesh = new Mesh();
                _Filter.sharedMesh = mesh;
            }
            else
            {
                mesh.Clear();
            }

            mb.SetMeshProps(mesh);
        }

        /// <summary>
        /// Cells do not share corners, so each vertex on an edge between cells is duplicated. Every
        /// cell gets UVs from 0 to 1 and straight-up normals, whatever its heights.
        /// </summary>
        void AddCellVerts(MeshBuffer mb, int x, int y)
        {
            var pos = new Vector3(x * _TerrainParams.CellSize, 0, y * _TerrainParams.CellSize);

            //V0
            mb.AddVert(pos + new Vector3(0, _TerrainParams.GetVertexHeight(x, y), 0), Vector3.up, Vector2.zero);
            //V1
            mb.AddVert(pos + new Vector3(0, _TerrainParams.GetVertexHeight(x, y + 1), _TerrainParams.CellSize), Vector3.up, new Vector2(0, 1));
            //V2
            mb.AddVert(pos + new Vector3(_TerrainParams.CellSize, _TerrainParams.GetVertexHeight(x + 1, y + 1), _TerrainParams.CellSize), Vector3.up, Vector2.one);
            //V3
            mb.AddVert(pos + new Vector3(_TerrainParams.CellSize, _TerrainParams.GetVertexHeight(x + 1, y), 0), Vector3.up, new Vector2(1, 0));
        }

        void AddCellTris(MeshBuffer mb, int x, int y)
        {
            // Follows the x-outer, y-inner loop order of GenerateMesh at four vertices per cell:
            // with Size.Y = 2, cell (1,1) comes after (0,0), (0,1) and (1,0), so it starts at
            // (1*2+1)*4 = 12.
            var baseVert = (x * _TerrainParams.Size.Y + y) * 4;

            mb.AddTri(baseVert + 0, baseVert + 1, baseVert + 2); //V0 V1 V2
            mb.AddTri(baseVert + 2, baseVert + 3, baseVert + 0); //V2 V3 V0
        }
    }
}
