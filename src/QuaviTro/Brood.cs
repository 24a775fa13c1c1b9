/*
 * Keeps a per-type registry of live pooled components. Spawn takes an instance from GOPool and
 * records the component and its Transform at the same index in two parallel lists. It also stores
 * that index in the component's Idx. Despawn swaps the last entry into the freed slot, so removal
 * never shifts the lists. As a result Instances and Transforms stay dense but unordered, and Idx
 * matches each component's position only while components leave through Despawn or DespawnAll.
 */
using System.Collections.Generic;
using UnityEngine;


namespace QuaviTro
{
    public static class Brood<T> where T : BroodBehaviour
    {
        public static readonly List<T> Instances = new List<T>();
        public static readonly List<Transform> Transforms = new List<Transform>();
        /// <summary>
        /// Shared one-slot buffer that GetComponents fills, so no new list is allocated on each
        /// spawn.
        /// </summary>
        private static readonly List<T> CompBuf = new List<T>(1);


        public static T Spawn(T prefab, Vector3 position, Quaternion rotation)
        {
            var sUnit = GOPool.Spawn(prefab.gameObject, position, rotation);
            sUnit.GetComponents(CompBuf);
            // Index 0 is the first T component on the spawned object.
            var unit = CompBuf[0];

            unit.Idx = Instances.Count;
            Instances.Add(unit);
            Transforms.Add(sUnit.transform);

            sUnit.SetActive(true);
            return unit;
        }

        public static void Despawn(T compInst)
        {
            // Example of the swap removal: removing Idx 1 from a list of 4 moves entry 3 into slot
            // 1 and gives it Idx 1. The removed component's Idx is then set to 3, so the RemoveAt
            // calls drop the last slot.
            if (compInst.Idx < Instances.Count - 1)
            {
                Transforms[compInst.Idx] = Transforms[Transforms.Count - 1];
                Instances[compInst.Idx] = Instances[Instances.Count - 1];
                Instances[compInst.Idx].Idx = compInst.Idx;

                compInst.Idx = Instances.Count - 1;
            }

            Instances.RemoveAt(compInst.Idx);
            Transforms.RemoveAt(compInst.Idx);
            GOPool.Despawn(compInst.gameObject);
        }

        public static void DespawnAll()
        {
            for (int i = 0; i < Instances.Count; i++)
            {
                GOPool.Despawn(Instances[i].gameObject);
            }

            Instances.Clear();
            Transforms.Clear();
        }


        /// <summary>
        /// Moves every live instance by the same local offset.
        /// </summary>
        public static void OffsetAll(Vector3 offset)
        {
            for (int i = 0; i < Transforms.Count; i++)
            {
                Transforms[i].localPosition += offset;
            }
        }
    }

    public class BroodBehaviour : MonoBehaviour
    {
        [System.NonSerialized]
        public int Idx;
    }
}
