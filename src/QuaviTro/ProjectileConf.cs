/*
 * Holds the team, speed and lifetime that each projectile reads.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu]
    public class ProjectileConf : ScriptableObject
    {
        public Team Team;
        public float Speed = 100f;
        public float LifeTime = 1f;
    }
}
