/*
 * Credits screen that returns to the title screen when Accept or Cancel is pressed, with input
 * ignored on the first tick after it is shown.
 */
using QuaviTro;
using UnityEngine;

public class CreditsScreen : ViewScreen
{
    private bool FirstTick;

    public override void Show()
    {
        base.Show();

        // Skipping input on the first tick keeps the press that opened the screen from closing it
        // at once.
        FirstTick = true;
    }

    public override void Tick()
    {
        base.Tick();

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
}
