/*
 * Screen that shows its view on open and, on hide, waits the seconds the view reports before
 * deactivating the screen object.
 */
using System.Collections;
using UnityEngine;

namespace QuaviTro
{
    public class ViewScreen : UIScreen
    {
        [SerializeField] private UIView View;
        
        
        public override void Show()
        {
            // Cancels a pending delayed hide, so a screen reopened during its outro is not
            // deactivated afterwards.
            StopAllCoroutines();
            base.Show();
            View.Show();
        }
        
        public override void Hide()
        {
            float delay = View.Hide();
            StartCoroutine(HideInSeconds(delay));
        }
        
        private IEnumerator HideInSeconds(float delay)
        {
            yield return new WaitForSeconds(delay);
            base.Hide();
        }
    }
}
