/*
 * Drives a LimbState built from MetaLimbs and draws it with one LineRenderer per limb. Awake links
 * each meta to the next one as its BranchMeta. Update advances growth while the OnGUI Grow toggle
 * is on, then resizes the renderer list to match the limb count and refills it depth-first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Growth
{
	public class LimbBehaviour : PlantPartBehaviour
	{
		[SerializeField]
		private float GrowthRate;
		[SerializeField]
		private LimbMeta[] MetaLimbs;

		[SerializeField]
		private LineRenderer LineRendererPrefab;

		LimbState Limb;
		List<LineRenderer> Renderers;
		bool Growing;

		void Awake()
		{
			// Entry i's branches use entry i+1, and the last entry keeps whatever BranchMeta it
			// already has. At least one entry is required for the root limb.
			for (int i = 1; i < MetaLimbs.Length; i++)
				MetaLimbs [i - 1].BranchMeta = MetaLimbs [i];
			Limb = new LimbState (MetaLimbs [0]);
			Renderers = new List<LineRenderer> ();
		}

		void Reset()
		{
			// The editor sends Reset to a new component before Awake has run.
			if (Limb == null)
				return;
			Limb.Reset ();
			for (int i = 0; i < Renderers.Count; i++) {
				Destroy (Renderers [i].gameObject);
			}
			Renderers.Clear ();
		}

		void Update()
		{
			if (Growing) {
				Grow (Time.deltaTime * GrowthRate);
			}

			// update rendering
			var numRendererReq = Limb.CountBranches () + 1;
			// One renderer is needed for the root plus one for each branch limb; any extras are
			// destroyed from the end.
			while (Renderers.Count < numRendererReq)
				Renderers.Add (Instantiate (LineRendererPrefab));
			while (Renderers.Count > numRendererReq) {
				Destroy (Renderers [Renderers.Count - 1].gameObject);
				Renderers.RemoveAt (Renderers.Count - 1);
			}
			var curIdx = 0;
			// The pre-order walk visits the root and then each branch in node order, which matches
			// the count above, so the index stays in range.
			SetupRendererRecursive (ref curIdx, Limb);
		}

		void SetupRendererRecursive(ref int curRenderIdx, LimbState root)
		{
			SetupLineRendererForLimb (Renderers [curRenderIdx++], root);
			for (int i = 0; i < root.Nodes.Count; i++) {
				for (int j = 0; j < root.Nodes [i].Branches.Count; j++) {
					SetupRendererRecursive (ref curRenderIdx, root.Nodes[i].Branches[j]);
				}
			}
		}

		void SetupLineRendererForLimb(LineRenderer renderer, LimbState limb)
		{
			// Every limb's line starts at the origin. Each node turns the running direction by its
			// rotation and then steps by its current length.
			var positions = new Vector3 [limb.Nodes.Count + 1];
			positions [0] = QuaviTro.V3.Zero;
			var zeroOrient = QuaviTro.V3.Up;
			for (var i = 0; i < limb.Nodes.Count; i++) {
				zeroOrient = limb.Nodes [i].Rotation * zeroOrient;
				var displacement = zeroOrient * limb.Nodes [i].Length;
				positions [i + 1] = positions [i] + displacement;
			}
			renderer.positionCount = positions.Length;
			renderer.SetPositions (positions);
		}

		public override void Grow (float newGrowth)
		{
			Limb.Grow (newGrowth);
		}

		void OnGUI()
		{
			GUILayout.BeginVertical ();
			GUILayout.Label ("nNodes:" + Limb.Nodes.Count);
			if (GUILayout.Button (Growing ? "Stop" : "Grow")) {
				Growing = !Growing;
			}
			if (GUILayout.Button ("Reset")) {
				Reset();
			}
			GUILayout.EndVertical ();
		}
	}
}
