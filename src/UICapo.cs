using QuaviTro;
using UnityEngine;

/// <summary>
/// Scene-wide access to the game's screens through UICapo.S. Every method goes through
/// ScreenCapo, so opening one screen hides whichever was open before.
/// </summary>
public class UICapo : SingletonBehaviour<UICapo>
{
    [SerializeField] private ScreenCapo ScreenCapo;

    [SerializeField] private UIScreen TitleScreen;
    [SerializeField] private UIScreen OptionsScreen;
    [SerializeField] private UIScreen LeadersScreen;
    [SerializeField] private UIScreen CreditsScreen;
    [SerializeField] private UIScreen PauseScreen;


    private void Start()
    {
        ShowTitleScreen();
    }


    private void Update()
    {
        ScreenCapo.Tick();
    }


    public void ShowTitleScreen()
    {
        ScreenCapo.OpenScreen(TitleScreen);
    }


    public void ShowOptionsScreen()
    {
        ScreenCapo.OpenScreen(OptionsScreen);
    }


    public void ShowLeadersScreen()
    {
        ScreenCapo.OpenScreen(LeadersScreen);
    }


    public void ShowCreditsScreen()
    {
        ScreenCapo.OpenScreen(CreditsScreen);
    }


    public void ShowPauseScreen()
    {
        ScreenCapo.OpenScreen(PauseScreen);
    }


    public void CloseScreens()
    {
        ScreenCapo.CloseActiveScreen();
    }
}
