/*
 * Trail settings: width over normalized age, renderer prefab, point lifetime in seconds and
 * sampling interval.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "FX/Offset Trail Conf")]
    public class OffsetTrailConf : ScriptableObject
    {
        public AnimationCurve WidthCurve;
        public DynMeshRenderer RendererPrefab;
        public float MaxAge = 1f;
        public float CreationDeltaTime = 0.02f;
    }
}
