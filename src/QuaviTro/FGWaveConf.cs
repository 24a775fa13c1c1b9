/*
 * Asset listing the hostile entries that make up one wave.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu]
    public class FGWaveConf : ScriptableObject
    {
        public WaveEntry[] Entries;
    }
}
