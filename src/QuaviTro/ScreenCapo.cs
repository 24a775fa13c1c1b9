/*
 * Asset that tracks one active UIScreen. Opening a screen hides the previous one first, closing
 * hides and forgets it, and Tick forwards only to the active screen.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "UI/Screen Capo")]
    public class ScreenCapo : ScriptableObject
    {
        private UIScreen ActiveScreen;



        /// <summary>
        /// Opening the screen that is already active hides it and then shows it again.
        /// </summary>
        public void OpenScreen(UIScreen screen)
        {
            if (ActiveScreen != null)
            {
                ActiveScreen.Hide();
            }
            
            ActiveScreen = screen;
            ActiveScreen.Show();
        }
        
        
        public void CloseActiveScreen()
        {
            if (ActiveScreen != null)
            {
                ActiveScreen.Hide();
                ActiveScreen = null;
            }
        }
        
        
        public void Tick()
        {
            if (ActiveScreen != null)
            {
                ActiveScreen.Tick();
            }
        }
    }
}
