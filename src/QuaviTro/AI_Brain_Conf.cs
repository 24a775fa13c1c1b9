/*
 * Tuning asset for the hostile steering brain: seek and flee switch distances, wander, pursue and
 * avoidance settings, firing range, and speed, turn and roll limits.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu]
    public class AI_Brain_Conf : ScriptableObject
    {
        public LayerMask avoid_mask;

        /// <summary>
        /// Moves the fraction delta_time * roll_rate of the way, so roll_rate 10 at a 0.02 s frame
        /// covers a fifth of the gap; LerpAngle clamps that fraction to 1.
        /// </summary>
        public float Lerp_Roll(float current_roll_d, float target_roll_d, float delta_time)
        {
            return Mathf.LerpAngle(current_roll_d, target_roll_d, delta_time * roll_rate);
        }

        /// <summary>
        /// Flee begins inside seek_to_flee_dist and ends beyond flee_to_seek_dist; the gap between
        /// them stops the brain flipping every tick.
        /// </summary>
        public float seek_to_flee_dist = 3f;
        public float flee_to_seek_dist = 8f;

        public float MaxFleeTime = 4f;

        public float wander_target_distance = 5f;
        public float wander_target_radius = 3f;
        public float wander_angle_delta_rps = Mathf.PI / 6f;

        public float pursue_predict_time_s = 2f;
        public float pursue_target_max_speed_mps = 5f;

        public float avoid_raycast_dist = 20f;
        public float AvoidCastRadius = 3f;

        public float avoid_force = 10f;

        public float fire_dist = 20f;
        public float max_speed = 5f;
        public float max_steer = 5f;
        public float steer_mass = 10f;
        public float turn_dps = 90f;
        public float max_roll = 45f;
        public float roll_rate = 10f;
    }
}
