/*
 * Base view whose Show and Hide set the GameObject's active state. Hide returns how many seconds
 * the hide takes, which is zero here because it is immediate.
 */
using UnityEngine;

namespace QuaviTro
{
    public class UIView : MonoBehaviour
    {
        /// <summary>
        /// ViewCase skips views with this set when it shows its children.
        /// </summary>
        public bool KeepHidden;
        
        
        public virtual void Show()
        {
            gameObject.SetActive(true);
        }
        
        
        public virtual float Hide()
        {
            gameObject.SetActive(false);
            return 0f;
        }
    }
}
