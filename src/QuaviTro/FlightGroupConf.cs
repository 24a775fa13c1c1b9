/*
 * Asset holding the ordered waves a flight group plays and then repeats.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu]
    public class FlightGroupConf : ScriptableObject
    {
        public FGWaveConf[] WaveConfs;
    }
}
