/*
 * Per-kind hostile settings: score, death and damage effects, trail prefab, health, camera bump,
 * brain tuning, burst firing timing and radar blip.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu]
    public class HostileConf : ScriptableObject
    {
        /// <summary>
        /// Number of HostileKind values, read once when the type is first used.
        /// </summary>
        public static readonly int HostileKindCount = System.Enum.GetValues(typeof(HostileKind)).Length;
        public HostileKind Kind;
        public int ScoreValue = 100;

        [Header("FX")]
        public OneOffSndFx Pf_Death_SndFx;
        public OneOffFX pf_death_fx;

        public MechDamageFX pf_damage_fx;
        public OffsetTrail TrailPrefab;

        public float initial_health = 1f;
        public float CameraBump = 0.35f;

        [Header("AI")]
        public AI_Brain_Conf brain_conf;

        [Header("Firing Pattern")]
        public float fire_delay = 1f;

        /// <summary>
        /// Hostile.Tick fires for BurstDuration seconds, then holds for BurstPause.
        /// </summary>
        public float BurstDuration = 1f;
        public float BurstPause = 1f;

        [Header("Radar")]
        public GameObject pf_radar_blip;
    }
}
