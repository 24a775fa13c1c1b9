/*
 * Plays every child particle system of a pooled prefab instance. Play spawns the instance from
 * GOPool and despawns it after ttl seconds; PlayRepeating leaves it live for the caller to
 * despawn.
 */
using UnityEngine;

namespace QuaviTro
{
    public class OneOffFX : MonoBehaviour
    {
        [SerializeField] float ttl = 1;
        ParticleSystem[] ps;

        public static OneOffFX Play(OneOffFX prefab, Vector3 pos, Quaternion rot, Transform parent = null)
        {
            OneOffFX pkg = GOPool.Spawn(prefab, pos, rot, parent);
            pkg.gameObject.SetActive(true);
            pkg.Play();

            pkg.DespawnInSecs(pkg.ttl);

            return pkg;
        }

        public static OneOffFX PlayRepeating(OneOffFX prefab, Vector3 pos, Quaternion rot, Transform parent = null)
        {
            OneOffFX pkg = GOPool.Spawn(prefab, pos, rot, parent);
            pkg.gameObject.SetActive(true);
            pkg.Play();
            return pkg;
        }

        void Awake()
        {
            // Inactive children are included, so their particle systems are played as well.
            ps = GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play()
        {
            for (int i = 0; i < ps.Length; i++)
                ps[i].Play();
        }
    }
}
