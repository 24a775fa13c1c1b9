using UnityEngine;

namespace QuaviTro
{
    /// <summary>
    /// Pooled shot: flies straight along its up at Conf.Speed and goes back to the pool after
    /// Conf.LifeTime.
    /// </summary>
    public class Projectile : MonoBehaviour
    {
        public ProjectileConf Conf;

        private float SpawnTs;

        private void OnEnable()
        {
            SpawnTs = Time.time;
        }

        private void Update()
        {
            if (Time.time >= SpawnTs + Conf.LifeTime)
            {
                GOPool.Despawn(gameObject);
                return;
            }

            transform.position += transform.up * (Conf.Speed * Time.deltaTime);
        }
    }
}
