/*
 * Moves a set of transforms together by a common offset. Each TransformShifter registers its
 * transform with a shared asset while enabled, and Shift adds a delta to every registered local
 * position. Init creates the list and drops earlier entries, so it must run before any shifter is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuaviTro
{
    public class TransformShifter : MonoBehaviour
    {
        [SerializeField]
        TransformShifterCapo Capo;

        private void OnEnable()
        {
            Capo.AddTransform(transform);
        }

        private void OnDisable()
        {
            Capo.RemoveTransform(transform);
        }
    }

    [CreateAssetMenu(menuName = "Utilities/Transform Shifter Capo")]
    public class TransformShifterCapo : ScriptableObject
    {
        public void Init()
        {
            Transforms = new List<Transform>();
        }

        public void AddTransform(Transform t)
        {
            Transforms.Add(t);
        }

        public void RemoveTransform(Transform t)
        {
            Transforms.Remove(t);
        }

        public void Shift(Vector3 deltaPos)
        {
            for (var i = 0; i < Transforms.Count; i++)
            {
                // Positions are local, so a transform registered twice, or one whose registered
                // parent also moves, shifts more than once in world space.
                Transforms[i].localPosition += deltaPos;
            }
        }

        private List<Transform> Transforms;
    }
}
