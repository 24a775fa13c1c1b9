/*
 * Builds a procedural branch mesh from serialized parameters. GenerateTree seeds Unity's global
 * random generator and asks TreeControlGen for a chain of control nodes, each with a position and
 * a rotation. GenerateBranchMesh then sweeps a ring of vertices around each node, joins the rings
 * with triangles and caps the tip with a fan, and the result is copied into the MeshFilter's
 * shared mesh. ProcTree also runs in edit mode and rebuilds on enable.
 */
using UnityEngine;
using System.Collections.Generic;
using QuaviTro;
using System;

namespace Growth
{

	[System.Serializable]
	public class TreeParams {
		[Range (0, 65000)]
		public int Seed;
		public BranchParams RootBranch;

		/// <summary>
		/// Sum of Seed and the root branch's value; OnEnable rebuilds when it differs from the
		/// value stored at the last build.
		/// </summary>
		public int CalculateChecksum() 
		{
			var val = 0;
			val += Seed;
			val += RootBranch.CalculateChecksum ();
			return val;
		}
	}

	[System.Serializable]
	public class BranchParams
	{
		[Range(3,32)]
		public int NSides = 16;
		[Range(0.1f, 20f)]
		public float Length = 5f;
		[Range(0.01f, 5f)]
		public float SegmentLength = 0.5f;
		[Range(0.01f, 5f)]
		public float RadiusFactor = 1f;
		public QuaviTro.EaseType RadiusEase;
		public float TexTileFactor = 1f;
		public float CrinklinessFactor = 0f;
		public QuaviTro.EaseType CrinklinessEase;

		public float GetCrinkliness(float v) {
			return CrinklinessFactor * QuaviTro.Ease.Evaluate (CrinklinessEase, v);
		}

		public float GetRadius(float v) {
			return RadiusFactor * QuaviTro.Ease.Evaluate (RadiusEase, v);
		}

		public int CalculateChecksum() 
		{
			return 0;
		}
	}

	public class BranchControl
	{
		private static readonly List<BranchControlNode> Empty = new List<BranchControlNode>();
		private List<BranchControlNode> _Nodes;
		public BranchParams Params {get;private set;}
		public int NNodes { get {return _Nodes.Count;}}

		public BranchControl(BranchParams bp, List<BranchControlNode> nodes)
		{
			Params = bp;
			// A null list becomes one shared empty list, so NNodes reports 0 instead of throwing.
			_Nodes = nodes??Empty;
		}

		public BranchControlNode GetNode(int idx)
		{
			return _Nodes [idx];
		}
	}

	public static class TreeControlGen
	{
		private static float _NodeMaxRotDeg = 10f;

		public static BranchControl GenerateBranchControlNodes(Vector3 pos, Quaternion rot, BranchParams bp)
		{
			// The step length is capped at the branch length. For example, Length 5.2 and
			// SegmentLength 0.5 give ceil(10.4)=11 segments and 12 nodes: ten steps of 0.5 plus a
			// last step of Repeat(5.2, 0.5), about 0.2. With Length 5 the remainder is 0, so the
			// last step is a full 0.5.
			var segLen = bp.Length < bp.SegmentLength ? bp.Length : bp.SegmentLength;
			var nSegs = 1 + Mathf.CeilToInt (bp.Length / segLen);
			var nodes = new List<BranchControlNode> (nSegs);
			nodes.Add(new BranchControlNode(){Position = pos, Rotation = rot});
			for (int i = 1; i < nSegs; ++i) {
				var crinkliness = bp.GetCrinkliness ((float)i / nSegs);
				// Random tilt of up to half of _NodeMaxRotDeg times crinkliness, about x and z. It
				// is composed onto the previous node's rotation, so bends accumulate along the
				// branch.
				var quat = Quaternion.Euler ((UnityEngine.Random.value - 0.5f) * _NodeMaxRotDeg * crinkliness, 0f, 
					(UnityEngine.Random.value - 0.5f) * _NodeMaxRotDeg * crinkliness);
				var dist = segLen;
				if(i + 1 == nSegs) {
					dist = Mathf.Repeat(bp.Length, segLen);
					if(dist == 0f) { dist = segLen; }
					Debug.LogFormat("Last seg={0}", dist);
				}
				var displacement = Vector3.up * dist;
				nodes.Add(new BranchControlNode()
					{
						Position = nodes [i - 1].Position + nodes [i - 1].Rotation * displacement, 
						Rotation = nodes [i - 1].Rotation * quat
					});
			}
			return new BranchControl (bp, nodes);
		}
	}


	[ExecuteInEditMode()]
	public class ProcTree : MonoBehaviour 
	{
		[SerializeField]
		private TreeParams _TreeParams;

		[SerializeField]
		private Material BranchMaterial;

		[NonSerialized]
		private MeshFilter Filter;

		[NonSerialized]
		private MeshRenderer Renderer;

		[NonSerialized]
		private BranchControl RootBranch;

		[NonSerialized]
		private int RootChecksum;

		void OnEnable ()
		{
			Filter = GetComponent<MeshFilter>();
			if (Filter == null) { Filter = gameObject.AddComponent<MeshFilter>(); }
			Renderer = GetComponent<MeshRenderer>();
			if (Renderer == null) { Renderer = gameObject.AddComponent<MeshRenderer>(); }
			Renderer.sharedMaterial = BranchMaterial;
			if (RootBranch == null || RootChecksum != _TreeParams.CalculateChecksum ()) {
				GenerateTree ();	
			}
		}

		void GenerateBranchMesh (BranchControl bc, MeshBuffer mb)
		{
			// With NSides 16 each ring has 17 vertices, stepping 22.5 degrees apart. The extra
			// vertex repeats the first position so that u can run from 0 to 1 across the seam.
			var dz = bc.Params.TexTileFactor / bc.NNodes;
			var du = 1f / bc.Params.NSides;
			var angIncrPerSide = Mathf.PI * 2f * du;
			var nVertsPerSheet = bc.Params.NSides + 1;
			// One ring is built per node except the last, which becomes the tip. The radius eases
			// from the value at 1 at the base downward along the branch.
			for (var i = 0; i < bc.NNodes-1; i++) {
				var node = bc.GetNode (i);
				Vector3 vert = Vector3.zero;
				Vector2 uv = new Vector2 (0, i * dz);
				var ang = 0f;
				var r = bc.Params.GetRadius(1f - (float)i/bc.NNodes);
				for (var j = 0; j < nVertsPerSheet; j++) {
					vert.x = r * Mathf.Cos(ang);
					vert.z = r * Mathf.Sin(ang);
					// this nested "rotation is inefficient, but i don't think it matters
					var rotatedPos = node.Rotation * vert; 
					mb.AddVert(node.Position + rotatedPos, rotatedPos.normalized, uv);
					uv.x += du;
					ang += angIncrPerSide;
				}
				if (i > 0) {
					// These indices assume ring i starts at vertex i*nVertsPerSheet, which holds
					// only if the buffer was empty before this branch.
					var curV0 = i*nVertsPerSheet;
					var lastV0 = (i-1)*nVertsPerSheet;
					// triangle faces
					for (var j = 0; j < nVertsPerSheet - 1; j++) {
						mb.AddTri (lastV0 + j + 1,
							lastV0 + j,
							curV0 + j);
						mb.AddTri (curV0 + j,
							curV0 + j + 1,
							lastV0 + j + 1);
					}
				}
			}
			// The tip needs at least two nodes, and the generator yields that for any positive
			// Length.
			var topNode = bc.GetNode (bc.NNodes-1);
			var nVerts = mb.Verts.Count;

			mb.AddVert (topNode.Position, (topNode.Position - bc.GetNode(bc.NNodes-2).Position).normalized, 
				new Vector2(0.5f, (bc.NNodes-1) * dz));
			// The cap fans from the tip to the last ring, whose first vertex is
			// (NNodes-2)*nVertsPerSheet.
			var v0 = (bc.NNodes - 2) * nVertsPerSheet;
			for (var i = 0; i < nVertsPerSheet - 1; ++i) {
				mb.AddTri (v0 + i, nVerts, v0 + i + 1);
			}
			mb.AddTri (v0 + nVertsPerSheet - 1, nVerts, v0);
		}

		void SetTreeMesh(MeshBuffer mb)
		{
			// Reuses the filter's shared mesh by clearing it, and creates a new mesh only when
			// there is none.
			var mesh = Filter.sharedMesh;
			if (mesh == null) {
				mesh = new Mesh();
				Filter.sharedMesh = mesh;
			} else {
				mesh.Clear ();
			}
			mb.SetMeshProps (mesh);
		}

		public void GenerateTree ()
		{
			// Saves the global random state so that seeding for a repeatable shape leaves other
			// Random users where they were; the state is restored after the mesh is built.
			var origState = UnityEngine.Random.state;
			UnityEngine.Random.InitState (_TreeParams.Seed);
			RootBranch = TreeControlGen.GenerateBranchControlNodes (Vector3.zero, Quaternion.identity, _TreeParams.RootBranch);

			RootChecksum = _TreeParams.CalculateChecksum ();

			var mb = new MeshBuffer ();
			GenerateBranchMesh (RootBranch, mb);
			SetTreeMesh (mb);
			UnityEngine.Random.state = origState;
		}
	}
}
