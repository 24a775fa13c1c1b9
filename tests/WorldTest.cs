using System;
using System.IO;
using QuaviTro;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world, with its own PlayerPrefs file and empty pools.
/// </summary>
public abstract class WorldTest : IDisposable
{
    protected WorldTest()
    {
        Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Host.ResetWorld();
        GOPool.ClearPools();
        Brood<Hostile>.Instances.Clear();
        Brood<Hostile>.Transforms.Clear();
    }

    /// <summary>
    /// The screen that is up in the example's status line.
    /// </summary>
    protected static string ScreenUp(GameScene scene)
    {
        return Program.Status(scene).Split(" | ")[0].Substring("screen: ".Length);
    }

    public void Dispose()
    {
        Host.ResetWorld();
        File.Delete(Host.PlayerPrefsPath);
    }
}
