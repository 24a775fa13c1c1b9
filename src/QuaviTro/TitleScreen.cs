/*
 * Title screen that shows the cursor and, from the second tick after showing, starts the game on
 * Space or quits on Escape. Its public handlers can also be called from buttons, and they reach
 * the leaderboard and achievements through Screens.S.
 */
using UnityEngine;

namespace QuaviTro
{
    public class TitleScreen : ViewScreen
    {
        [SerializeField] private GameState GameState;
        
        private bool FirstTick;
        
        
        public override void Show()
        {
            Cursor.visible = true;
            base.Show();
            // Reset on every Show, so returning from another screen also skips one tick of key
            // checks.
            FirstTick = true;
        }
        
        public override void Tick()
        {
            base.Tick();
            
            // avoid detecting start keypress that began our game
            if (!FirstTick)
            {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    DoStartClicked();
                }
                
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    DoQuitClicked();
                }
            }
            else
            {
                FirstTick = false;
            }
        }
        
        
        public void DoStartClicked()
        {
            GameState.StartGame();
        }
        
        
        /// <summary>
        /// Application.Quit has no effect in the editor.
        /// </summary>
        public void DoQuitClicked()
        {
            Application.Quit();
        }
        
        
        public void DoLeadersClicked()
        {
            Screens.S.ShowLeaderboardScreen();
        }
        
        
        public void DoAchievementsClicked()
        {
            Screens.S.ShowAchievementsScreen();
        }
    }
}
