using InControl;

/// <summary>
/// The menu and pause actions: Accept on Space, Cancel on Escape.
/// </summary>
public class ShipActions : PlayerActionSet
{
    public PlayerAction Accept;
    public PlayerAction Cancel;

    public ShipActions()
    {
        Accept = CreatePlayerAction("Accept");
        Cancel = CreatePlayerAction("Cancel");

        Accept.AddDefaultBinding(Key.Space);
        Cancel.AddDefaultBinding(Key.Escape);
    }
}
