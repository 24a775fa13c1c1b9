/*
 * Declares the game-start, game-over and score-update signals and their payload types.
 */
namespace QuaviTro
{
    public class GameStartSignal : ASignal {}
    public class GameOverSignal : ASignal<GameOverArgs> {}
    public class ScoreUpdated : ASignal<int> {}
}
