/*
 * Base screen that ScreenCapo shows, hides and ticks. By default Show and Hide set the
 * GameObject's active state and Tick does nothing.
 */
using UnityEngine;

namespace QuaviTro
{
    public class UIScreen : MonoBehaviour
    {
        public virtual void Show()
        {
            gameObject.SetActive(true);
        }
        
        
        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
        
        
        public virtual void Tick()
        {
            
        }
    }
}
