/*
 * Asset holding tuning values for LeanTween UI effects. Each method builds an effect as an LTDescr
 * that the caller can configure further. Bounce and press scale to a factor and back. Rollover
 * scales to a factor and rollout scales back to one. Pop in grows from zero to one, and pop out
 * shrinks from the current scale to zero. FloatUp moves an object by a fixed world offset. Some
 * durations are public, so other code can work out how long an effect lasts.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "Utilities/Tweener")]
    public class Tweener : ScriptableObject
    {
        [Header("Intros/Outros")]
        [SerializeField] private float PopInDuration = .1f;
        [SerializeField] private LeanTweenType PopInEase = LeanTweenType.easeInOutCubic;
        public float PopOutDuration = .1f;
        [SerializeField] private LeanTweenType PopOutEase = LeanTweenType.easeInOutCubic;
        
        [Header("Attention")]
        [SerializeField] private float BounceFactor = 1.2f;
        public float BounceDuration = .1f;
        [SerializeField] private LeanTweenType BounceEase = LeanTweenType.easeInOutCubic;
        
        [Header("Interactive UI Elements")]
        [SerializeField] private float PressFactor = .8f;
        [SerializeField] private float PressDuration = .1f;
        [SerializeField] private LeanTweenType PressEase = LeanTweenType.easeInOutCubic;
        [SerializeField] private float RolloverFactor = 1.05f;
        [SerializeField] private float RolloverDuration = .05f;
        [SerializeField] private LeanTweenType RolloverEase = LeanTweenType.easeInOutCubic;
        [SerializeField] private float RolloutDuration = .05f;
        [SerializeField] private LeanTweenType RolloutEase = LeanTweenType.easeInOutCubic;
        
        [Header("Floating World UI")]
        [SerializeField] private Vector3 FloatUpOffset = new Vector3(0f, 3f, -10f);
        public float FloatUpDuration = 1f;
        [SerializeField] private LeanTweenType FloatUpEase = LeanTweenType.easeOutCubic;
        
        
        public LTDescr Bounce(RectTransform rT)
        {
            // setLoopPingPong(1) plays out and back once. With the defaults the scale goes to 1.2
            // and returns to its starting scale.
            return LeanTween.scale(rT, Vector3.one * BounceFactor, BounceDuration)
                            .setLoopPingPong(1)
                            .setEase(BounceEase);
        }
        
        public LTDescr Press(RectTransform rT)
        {
            // The default PressFactor of 0.8 shrinks to 80% and back.
            return LeanTween.scale(rT, Vector3.one * PressFactor, PressDuration)
                            .setLoopPingPong(1)
                            .setEase(PressEase);
        }
        
        public LTDescr Rollover(RectTransform rT)
        {
            // No ping-pong, so the target stays at 1.05 by default until Rollout scales it back to
            // one.
            return LeanTween.scale(rT, Vector3.one * RolloverFactor, RolloverDuration)
                            .setEase(RolloverEase);
        }
        
        public LTDescr Rollout(RectTransform rT)
        {
            return LeanTween.scale(rT, Vector3.one, RolloutDuration)
                            .setEase(RolloutEase);
        }
        
        
        public LTDescr PopIn(GameObject gameObj)
        {
            // setFrom forces the scale to zero when the tween starts, so it grows from nothing
            // whatever the current scale.
            return LeanTween.scale(gameObj, Vector3.one, PopInDuration)
                            .setFrom(Vector3.zero)
                            .setEase(PopInEase);
        }
        
        public LTDescr PopIn(RectTransform rT)
        {
            return LeanTween.scale(rT, Vector3.one, PopInDuration)
                            .setFrom(Vector3.zero)
                            .setEase(PopInEase);
        }
        
        public LTDescr PopOut(RectTransform rT)
        {
            // No setFrom here, so it shrinks from whatever scale the target has.
            return LeanTween.scale(rT, Vector3.zero, PopOutDuration)
                            .setEase(PopOutEase);
        }
        
        /// <summary>
        /// The default offset moves 3 units up and 10 units along negative z in world space.
        /// </summary>
        public LTDescr FloatUp(Transform t)
        {
            // The target is computed once from the current world position when the tween starts.
            return LeanTween.move(
                t.gameObject,
                t.position + FloatUpOffset,
                FloatUpDuration
            ).setEase(FloatUpEase);
        }
    }
}
