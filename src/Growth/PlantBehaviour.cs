/*
 * MonoBehaviour types for plants; each plant part derives from PlantPartBehaviour and must
 * implement Grow(newGrowth).
 */
using UnityEngine;

namespace Growth
{
	public class LimbDecoGenBehaviour : MonoBehaviour
	{
		public void LimbGrew() {
			
		}
	}
	public class PlantBehaviour : MonoBehaviour
	{
	}
	public abstract class PlantPartBehaviour : MonoBehaviour
	{
		public abstract void Grow (float newGrowth);
	}
}
