/*
 * Scene singleton that opens each of the game's named screens through a shared ScreenCapo and
 * ticks the active screen from its own Update. Other code reaches it through Screens.S, as
 * TitleScreen does for the leaderboard and achievements.
 */
using UnityEngine;

namespace QuaviTro
{
    public class Screens : SingletonBehaviour<Screens>
    {
        [SerializeField] private ScreenCapo ScreenCapo;

        [SerializeField] private UIScreen TitleScreen;
        [SerializeField] private UIScreen HudScreen;
        [SerializeField] private UIScreen EndScreen;
        [SerializeField] private UIScreen LeaderboardScreen;
        [SerializeField] private UIScreen AchievementsScreen;
        
        
        /// <summary>
        /// Each Show method hides whatever screen is active before showing its own.
        /// </summary>
        public void ShowTitleScreen()
        {
            ScreenCapo.OpenScreen(TitleScreen);
        }
        
        
        public void ShowHudScreen()
        {
            ScreenCapo.OpenScreen(HudScreen);
        }
        
        
        public void ShowEndScreen()
        {
            ScreenCapo.OpenScreen(EndScreen);
        }
        
        
        public void ShowLeaderboardScreen()
        {
            ScreenCapo.OpenScreen(LeaderboardScreen);
        }
        
        
        public void ShowAchievementsScreen()
        {
            ScreenCapo.OpenScreen(AchievementsScreen);
        }
        
        
        /// <summary>
        /// ScreenCapo is a ScriptableObject with no per-frame hook, so this call is what drives
        /// UIScreen.Tick.
        /// </summary>
        private void Update()
        {
            ScreenCapo.Tick();
        }
    }
}
