/*
 * Maps an EaseType to a float-to-float easing curve and evaluates it. Each curve is a plain
 * polynomial of t, so for t in 0..1 the In curves start slow, OutCubic starts fast, and InOutCubic
 * is 3t² − 2t³. Any type not listed in the switch falls back to Linear.
 */
using UnityEngine;

namespace QuaviTro
{
    public static class Ease
    {
        public static EaseFunc GetFunc(EaseType type)
        {
            switch (type)
            {
                case EaseType.ConstOne  : return ConstOne;
                case EaseType.ConstZero : return ConstZero;
                case EaseType.Linear    : return Linear;
                case EaseType.InQuadratic : return InQuadratic;
                case EaseType.InCubic : return InCubic;
                case EaseType.InQuartic : return InQuartic;
                case EaseType.InQuintic : return InQuintic;
                case EaseType.OutCubic : return OutCubic;
                case EaseType.InOutCubic : return InOutCubic;
                default: return Linear;
            }
        }

        public static float Evaluate(EaseType type, float t)
        {
            // Looks up the delegate through the switch on every call.
            return GetFunc(type)(t);
        }

        public static float ConstOne(float t) { return 1f; }
        public static float ConstZero(float t) { return 0f; }
        public static float Linear(float t) { return t; }

        public static float InQuadratic(float t) {
            return t * t;
        }

        public static float InCubic(float t) {
            return t * t * t;
        }

        public static float InQuartic(float t) {
            return t * t * t * t;
        }

        public static float InQuintic(float t) {
            return t * t * t * t * t;
        }

        public static float OutCubic(float t) {
            float t2 = t * t;
            float t3 = t2 * t;
            // This is 1 − (1 − t)³ expanded. At t = 0.5 it gives 0.125 − 0.75 + 1.5 = 0.875.
            return t3 + -3f * t2 + 3f * t;
        }

        public static float InOutCubic(float t) {
            float t2 = t * t;
            float t3 = t2 * t;
            // At t = 0.5 it gives −0.25 + 0.75 = 0.5. The slope is zero at both t = 0 and t = 1.
            return (-2f * t3) + (3f * t2);
        }
    }
}
