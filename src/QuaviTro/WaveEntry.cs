/*
 * One hostile prefab in a wave with its inclusive spawn count range.
 */
using System;

namespace QuaviTro
{
    [Serializable]
    public class WaveEntry
    {
        public Hostile HostilePrefab;
        public int MinSpawnCount;
        public int MaxSpawnCount;
    }
}
