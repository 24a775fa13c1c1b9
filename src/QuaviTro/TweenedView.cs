/*
 * UIView that scales its RectTransform from zero on show and down to zero on hide through the
 * shared Tweener, with per-view delays and optional unscaled time. Hide leaves the object active
 * and returns how long the pop-out lasts, so a parent can wait before deactivating.
 */
using UnityEngine;

namespace QuaviTro
{
    public class TweenedView : UIView
    {
        [SerializeField] private Tweener Tweener;
        [SerializeField] private float ShowDelay;
        [SerializeField] private float HideDelay;
        [SerializeField] private bool IgnoreTimeScale = false;
        
        private RectTransform _RT;
        /// <summary>
        /// Fetched on first use and cached.
        /// </summary>
        private RectTransform RT
        {
            get
            {
                if (_RT == null)
                {
                    _RT = GetComponent<RectTransform>();
                }
                
                return _RT;
            }
        }
        
        
        public override void Show()
        {
            base.Show();
            
            // Zeroed before the tween so the view does not appear at full size during ShowDelay.
            RT.localScale = Vector3.zero;
            var tween = Tweener.PopIn(RT);
            tween.setDelay(ShowDelay);
            if (IgnoreTimeScale)
            {
                tween.setIgnoreTimeScale(true);
            }
        }
        
        public override float Hide()
        {
            var tween = Tweener.PopOut(RT);
            tween.setDelay(HideDelay);
            if (IgnoreTimeScale)
            {
                tween.setIgnoreTimeScale(true);
            }
            
            // For example, a HideDelay of 0.2 and a pop-out time of 0.1 return 0.3 seconds.
            return tween.delay + tween.time;
        }
    }
}
