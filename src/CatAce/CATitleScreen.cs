/*
 * Title screen that ignores input on the first tick after Show, then starts the game on the Accept
 * action or quits on Escape; the other handlers open the options and leaders screens.
 */
using QuaviTro;
using UnityEngine;

namespace CatAce {
	public class CATitleScreen : ViewScreen {
		[SerializeField]
		GameObject LeaderButton;

		bool FirstTick;

		public override void Show()
		{
			base.Show();
			FirstTick = true;
		}

		public override void Tick()
		{
			base.Tick ();
			
			// The first Tick after Show only clears the flag, so no input is read on that tick.
			if (!FirstTick) {
				if (NomadGame.S.ShipActions.Accept.WasPressed)
					DoStartClicked ();
				if (Input.GetKeyDown (KeyCode.Escape)) {
					DoQuitClicked ();
					return;
				}
			} else {
				FirstTick = false;
			}
		}

		public void DoStartClicked ()
		{
			NomadGame.S.StartGame();
		}
		public void DoOptionsClicked ()
		{
			UICapo.S.ShowOptionsScreen();
		}
		public void DoQuitClicked ()
		{
			Application.Quit();
		}
		public void DoLeadersClicked ()
		{
			UICapo.S.ShowLeadersScreen();
		}
	}
}
