/*
 * Pause screen whose button handlers resume or end the game.
 */
using QuaviTro;
using UnityEngine;

public class PauseScreen : ViewScreen
{
    public void ResumeClicked()
    {
        NomadGame.S.ResumeGame();
    }

    public void QuitClicked()
    {
        NomadGame.S.EndGame();
    }

}
