/*
 * Layer indices looked up by name once; NameToLayer gives -1 for a name the project does not
 * define.
 */
using UnityEngine;

namespace QuaviTro
{
	public static class Layers
	{
		public static readonly int Hostile = LayerMask.NameToLayer ("Hostile");
		public static readonly int Pickup = LayerMask.NameToLayer ("Pickup");
		public static readonly int Pickup_Trigger = LayerMask.NameToLayer ("Pickup_Trigger");
        public static readonly int AI_Avoidance = LayerMask.NameToLayer("AI_Avoidance");
    }
}
