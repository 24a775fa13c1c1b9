using StandIn;
using UnityEngine;
using Xunit;

public class GameStartTests : WorldTest
{
    [Fact]
    public void TitleShowsAtStartAndSpaceStartsTheGame()
    {
        var scene = GameScene.Build();
        Host.Frame();
        Assert.Equal("Title", Program.Status(scene).Split(" | ")[0].Substring("screen: ".Length));

        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.True(scene.Game.IsPlaying);
    }
}
