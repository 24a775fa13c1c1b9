/*
 * Leaderboard screen that returns to the title screen on Accept or Cancel and also offers button
 * handlers to start a game or close.
 */
using QuaviTro;
using UnityEngine;

public class CALeaderboardScreen : ViewScreen 
{
    private bool FirstTick;

    public override void Show()
    {
        base.Show();

        // FirstTick makes the next Tick ignore input, so a press that is still registered on the
        // frame the screen opens does not close it at once.
        FirstTick = true;
    }

    public override void Tick()
    {
        base.Tick();

        // Accept and Cancel both lead back to the title screen.
        if (!FirstTick)
        {
            if (NomadGame.S.ShipActions.Accept.WasPressed)
            {
                UICapo.S.ShowTitleScreen();
            }

            if (NomadGame.S.ShipActions.Cancel.WasPressed)
            {
                UICapo.S.ShowTitleScreen();
            }
        }
        else
        {
            FirstTick = false;
        }
    }

    public void DoStartClicked()
    {
        NomadGame.S.StartGame();
    }

    public void DoClose()
    {
        UICapo.S.ShowTitleScreen();
    }

}
