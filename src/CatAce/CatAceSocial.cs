/*
 * Static social hooks for setup, game start and game-over score, with a high-score leaderboard
 * key.
 */
using UnityEngine;
namespace CatAce {
	public static class CatAceSocial {
		const string LB_HighScore_Key = "LB_HighScore";

		public static void Init()
		{
		}

		public static void OnGameOver(int score)
		{
		}

		public static void OnGameStart()
		{
		}
	}
}
