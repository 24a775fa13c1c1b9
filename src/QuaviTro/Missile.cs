using UnityEngine;

namespace QuaviTro
{
    /// <summary>
    /// A missile's team, read by GameStats; its config is shared with projectiles.
    /// </summary>
    public class Missile : MonoBehaviour
    {
        public ProjectileConf Conf;
    }
}
