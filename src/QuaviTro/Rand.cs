/*
 * Returns a 2D point at a uniformly random angle and at a distance uniform between the two radii.
 */
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuaviTro
{
    public static class Rand
    {
        public static Vector2 On_Disc(float min_radius, float max_radius)
        {
            float random_angle = Random.value * 2.0f * Mathf.PI;
            Vector2 point_on_circle = new Vector2(Mathf.Cos(random_angle), Mathf.Sin(random_angle));
            // Because the radius itself is uniform, points are denser per unit area near
            // min_radius.
            return point_on_circle * Random.Range(min_radius, max_radius);
        }
    }
}
