/*
 * Recycles GameObjects per prefab through two static maps shared by every caller. PrefabPoolMap
 * holds, for each prefab, a Pool of inactive instances. InstancePoolMap records which pool each
 * spawned instance came from, so Despawn can return it. Spawn reuses the last pooled instance or
 * instantiates a new one. Despawn pushes the instance back, deactivates it and detaches it unless
 * told not to. Spawn never calls SetActive(true), so reused instances stay inactive until the
 * caller activates them, as Brood does.
 */
using System.Collections.Generic;
using UnityEngine;


namespace QuaviTro
{
    public class GOPool : MonoBehaviour
    {
        /// <summary>
        /// Presized so many simultaneous instances can be registered without the dictionary
        /// resizing.
        /// </summary>
        private const int InstancePoolMapInitialCapacity = 10000;
        
        private static readonly Dictionary<GameObject, Pool> PrefabPoolMap = new Dictionary<GameObject, Pool>();
        private static readonly Dictionary<GameObject, Pool> InstancePoolMap = new Dictionary<GameObject, Pool>(InstancePoolMapInitialCapacity);
        
        private class Pool
        {
            public readonly List<GameObject> Instances;
            /// <summary>
            /// Counts instances that are spawned and not yet despawned. Instances holds only the
            /// pooled, inactive ones.
            /// </summary>
            public int ActiveCount;
            
            public Pool() {
                Instances = new List<GameObject>();
            }
            
            public Pool(int capacity) {
                Instances = new List<GameObject>(capacity);
            }
        }
        


        public static T Spawn<T>(T prefabComp, Vector3 pos, Quaternion rot, Transform parent = null, bool worldPosStays = false)
        where T : MonoBehaviour
        {
            // Returns the first T on the spawned object, which may not be the same component as
            // prefabComp if the prefab holds several.
            return Spawn(prefabComp.gameObject, pos, rot, parent, worldPosStays).GetComponent<T>();
        }


        public static void WarmPool(GameObject prefab, int size)
        {
            Pool pool;
            
            if (PrefabPoolMap.ContainsKey(prefab))
            {
                pool = PrefabPoolMap[prefab];
            }
            else
            {
                pool = new Pool(size);
                PrefabPoolMap.Add(prefab, pool);
            }
            
            // Only tops the pool up to size. With 3 pooled and a size of 5, two instances are
            // created; a pool already larger than size is left alone.
            for (int i = pool.Instances.Count; i < size; i++)
            {
                var instance = Instantiate(prefab);
                instance.SetActive(false);
                pool.Instances.Add(instance);
            }
        }
        
        
        public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent = null, bool worldPosStays = false) 
        {
            GameObject instance;
            Pool pool;

            // The first spawn of a prefab creates an empty pool and always instantiates.
            if (!PrefabPoolMap.ContainsKey(prefab))
            {
                pool = new Pool();
                PrefabPoolMap.Add(prefab, pool);
                
                instance = Instantiate(prefab, pos, rot);
            }
            else
            {
                pool = PrefabPoolMap[prefab];
                
                if (pool.Instances.Count > 0)
                {
                    // Takes from the end so RemoveAt does not shift the list.
                    instance = pool.Instances[pool.Instances.Count - 1];
                    pool.Instances.RemoveAt(pool.Instances.Count - 1);
                    
                    // When worldPosStays is false, pos and rot are set as local values, and
                    // SetParent below keeps local values, so they end up relative to parent. When
                    // it is true, world values are set and SetParent keeps them.
                    if (worldPosStays)
                    {
                        instance.transform.SetPositionAndRotation(pos, rot);
                    }
                    else
                    {
                        instance.transform.localPosition = pos;
                        instance.transform.localRotation = rot;
                    }
                }
                else
                {
                    instance = Instantiate(prefab, pos, rot);
                }
            }
            
            // Dictionary.Add throws if this instance is already registered.
            InstancePoolMap.Add(instance, pool);
            ++pool.ActiveCount;
            
            instance.transform.SetParent(parent, worldPosStays);
            return instance;
        }
        
        
        public static void Despawn(GameObject instance, bool keepParent = false)
        {
            // The indexer throws for an object that Spawn did not return, or one already
            // despawned, because the first Despawn removes its entry.
            var pool = InstancePoolMap[instance];
            
            InstancePoolMap.Remove(instance);
            pool.Instances.Add(instance);
            --pool.ActiveCount;
            
            if (!keepParent)
            {
                instance.transform.SetParent(null);
            }
            
            instance.SetActive(false);
        }
        
        
        /// <summary>
        /// Only drops the bookkeeping; no GameObject is destroyed. An instance spawned before the
        /// clear has no InstancePoolMap entry afterwards.
        /// </summary>
        public static void ClearPools()
        {
            PrefabPoolMap.Clear();
            InstancePoolMap.Clear();
        }
        
        
        public static void LogStats()
        {
            foreach (var kv in PrefabPoolMap)
            {
                Debug.LogFormat("Pool[{0}]: active:{1} pooled:{2}",
                    kv.Key.name,
                    kv.Value.ActiveCount,
                    kv.Value.Instances.Count
                );
            }
        }
    }
}
