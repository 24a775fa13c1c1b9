/*
 * Grows a limb as a chain of nodes. LimbState accumulates growth, passes it to its nodes and their
 * branch limbs, and appends nodes as its total growth crosses evenly spaced steps. Each LimbMeta's
 * BranchMeta configures the branch limbs that its nodes may spawn.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Growth
{
	public class LimbNode
	{
		/// <summary>
		/// Length and radius scale linearly with Growth, which Grow keeps between 0 and 1.
		/// </summary>
		public float Length => Growth * MaxLength;
		public float Radius => Growth * MaxRadius;
		public float Growth { get; private set; }
		public Quaternion Rotation;

		public readonly List<LimbState> Branches;
		private float MaxLength;
		private float MaxRadius;

		public LimbNode(float maxLength, float maxRadius, Quaternion rot)
		{
			MaxLength = maxLength;
			MaxRadius = maxRadius;
			Rotation = rot;
			Growth = 0.0f;
			Branches = new List<LimbState>();
		}
			
		public void Grow(float newGrowth)
		{
			Growth = Mathf.Clamp01(Growth + newGrowth);
		}
	}

	[System.Serializable]
	public class LimbMeta
	{
		public float NodeMaxLength = 1f;
		public float NodeMaxRadius = 0.25f;
		public QuaviTro.EaseType CrinklinessEase; // how to pass to child
		public QuaviTro.EaseType BranchProbabilityEase; // how to pass to child
		public int MaxNodes = 10;
		public float GrowthRate = 1f;
		public float CrinklinessFactor = 1f;
		[Range(0,1), Tooltip("Probability branch created each eligable limb node")] 
		public float BranchProbability = 0.5f;
		public LimbMeta BranchMeta;
	}

	public class LimbState
	{
		public float Growth { get; private set; }
		public readonly LimbMeta Meta;
		public readonly List<LimbNode> Nodes;

		public LimbState(LimbMeta meta)
		{
			this.Meta = meta;
			Nodes = new List<LimbNode> ();
		}

		/// <summary>
		/// Counts every branch limb below this one at any depth, not counting this limb itself.
		/// </summary>
		public int CountBranches()
		{
			var count = 0;
			for (var i = 0; i < Nodes.Count; ++i) {
				for (var j = 0; j < Nodes [i].Branches.Count; ++j) {
					count += Nodes [i].Branches [j].CountBranches () + 1;
				}
			}
			return count;
		}

		public void Reset()
		{
			Growth = 0;
			Nodes.Clear ();
		}

		public void Grow(float newGrowth)
		{
			var scaledGrowth = newGrowth * this.Meta.GrowthRate;
			Growth += scaledGrowth;

			for (var i = 0; i < this.Nodes.Count; ++i) {
				// Older nodes have lower indices and get smaller increments. Node 0 gets 1x the
				// scaled growth and node 2 gets 3x, and each node is clamped at full size.
				Nodes [i].Grow (scaledGrowth * (i + 1));
				// Branches grow at their own meta's rate.
				for (var j = 0; j < Nodes [i].Branches.Count; ++j) {
					Nodes [i].Branches [j].Grow (newGrowth);
				}
			}
			
			// Node n is added once Growth exceeds n/(MaxNodes+1). With MaxNodes 10 and Growth 0.1,
			// nodes 0 and 1 are added, since 0 and 0.091 are below 0.1, and node 2 waits. Several
			// nodes can be added in one call, and each new node starts at zero growth.
			var incrDistPerNode = 1f / (Meta.MaxNodes + 1);
			while (Nodes.Count < this.Meta.MaxNodes 
				&& incrDistPerNode * this.Nodes.Count < Growth) {
				AddNode ();
			}
		}

		void AddNode()
		{
			var nextNodeCrinkliness = CrinklinessForNode (Nodes.Count);
			// Random tilt of up to about ±5 degrees, times the node's crinkliness, about the x and
			// z axes.
			var quat = Quaternion.Euler ((UnityEngine.Random.value - 0.5f) * 10f * nextNodeCrinkliness, 
				0f, (UnityEngine.Random.value - 0.5f) * 10f * nextNodeCrinkliness);
			var node = new LimbNode (this.Meta.NodeMaxLength, this.Meta.NodeMaxRadius, quat);
			if (this.Meta.BranchMeta != null && UnityEngine.Random.value < BranchProbabilityForNode (Nodes.Count)) {
				node.Branches.Add (new LimbState (this.Meta.BranchMeta));
			}
			Nodes.Add (node);
		}

		float CrinklinessForNode(int nodeIdx)
		{
			// The index runs from 0 up to (MaxNodes-1)/MaxNodes, so the ease curve is never read
			// at 1.
			var normIdx = (float)nodeIdx / Meta.MaxNodes;
			return Meta.CrinklinessFactor * QuaviTro.Ease.Evaluate(Meta.CrinklinessEase, normIdx);
		}

		float BranchProbabilityForNode(int nodeIdx)
		{
			var normIdx = (float)nodeIdx / Meta.MaxNodes;
			return Meta.BranchProbability * QuaviTro.Ease.Evaluate(Meta.BranchProbabilityEase, normIdx);
		}
	}
}
