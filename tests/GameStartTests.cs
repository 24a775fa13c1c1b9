/*
 * Drives the whole game scene through its start: options saved in PlayerPrefs before
 * GameScene.Build must be applied on the first frame, and the title screen must route Escape,
 * Space and its Options and Leaders buttons.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class GameStartTests : WorldTest
{
    [Fact]
    public void StartUpShowsTheTitleAppliesSavedOptionsAndInitsTheCameraCapo()
    {
        PlayerPrefs.SetFloat("MusicVolume", -20f);
        PlayerPrefs.SetString("Resolution", "1280x720");
        PlayerPrefs.SetInt("Quality", 1);
        var scene = GameScene.Build();
        Host.Frame();

        Assert.Equal("Title", ScreenUp(scene));
        scene.Mixer.GetFloat("MusicVolume", out float music);
        Assert.Equal(-20f, music);
        Assert.Equal(1280, UnityEngine.Screen.width);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal("CameramanDefaultTarget", scene.Rig.ScreensVCam.Follow.name);
    }

    [Fact]
    public void TitleScreenQuitsStartsAndOpensOptionsAndLeaders()
    {
        var scene = GameScene.Build();
        // The first frame after the title shows ignores keys, so this Escape does not quit; the
        // later one does.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.False(Host.QuitRequested);
        Program.Run("Escape");
        Assert.True(Host.QuitRequested);

        Program.Run("click Options");
        Assert.Equal("Options", ScreenUp(scene));
        Program.Run("click Close");
        Program.Run("click Leaders");
        Assert.Equal("Leaders", ScreenUp(scene));
        // Space while Leaders is up must not start play, as checked after Close.
        Host.PressKey(KeyCode.Space);
        Program.Run("click Close");
        Assert.Equal("Title", ScreenUp(scene));
        Assert.False(scene.Game.IsPlaying);
        Program.Run("Space");
        Assert.True(scene.Game.IsPlaying);
    }
}
