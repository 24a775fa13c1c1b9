/*
 * Checks the options screen and the version lookup. Options set through Program commands must
 * reach the audio mixer, Screen and QualitySettings at once, and again after the world is reset
 * and rebuilt from the saved prefs. The version tests run VersionCapo against a local
 * VersionServer and read the build version from the first line of Resources/buildinfo.txt.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using QuaviTro;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class OptionsVersionTests : WorldTest
{
    static readonly string BuildInfoPath = Path.Combine(AppContext.BaseDirectory, "Resources", "buildinfo.txt");

    [Fact]
    public void OptionsSetOnTheScreenAreAppliedAndKeptForTheNextRun()
    {
        var scene = GameScene.Build();
        Host.Frame();
        Program.Run("click Options");
        foreach (var command in new[] { "MusicVolume 0.1", "Quality 1", "Resolution 0", "FullScreen true", "VSync false" })
        {
            // Program.Run returns null when a set command is accepted.
            Assert.Null(Program.Run("set " + command));
        }
        // Pass 0 checks the values right after they are set, and pass 1 after a reset and rebuild,
        // so they must come back from PlayerPrefs.
        for (int run = 0; run < 2; run++)
        {
            scene.Mixer.GetFloat("MusicVolume", out float music);
            Assert.Equal(-20f, music, 3);
            // Resolution 0 selects the first entry of the deduplicated list, 1280x720.
            Assert.Equal((1280, 720, true), (UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.Screen.fullScreen));
            Assert.Equal((1, 0), (QualitySettings.GetQualityLevel(), QualitySettings.vSyncCount));

            Host.ResetWorld();
            scene = GameScene.Build();
            Host.Frame();
        }
        Program.Run("click Options");
        Assert.EndsWith("MusicVolume=0.1 SndFxVolume=1 Quality=1 FullScreen=True VSync=False Resolution=1280x720",
            Program.Status(scene));
    }

    [Fact]
    public void VolumesAndQualityClampAndRepeatedResolutionsAreListedOnce()
    {
        var scene = GameScene.Build();
        Host.Frame();
        Program.Run("click Options");
        Program.Run("set MusicVolume 0");
        scene.Mixer.GetFloat("MusicVolume", out float music);
        Assert.Equal(-80f, music);
        scene.Options.SetVolume(OptionsCapo.VolumeKey.SndFx, 5f);
        Assert.Equal(0f, scene.Options.SndFxVolume);
        scene.Options.Quality = 9;
        Assert.Equal(5, scene.Options.Quality);

        var dropdown = UnityEngine.Object.FindObjectOfType<TMP_Dropdown>();
        // Duplicate resolutions must appear only once in the dropdown.
        Assert.Equal(new[] { "1280x720", "1920x1080" }, dropdown.options.Select(o => o.text));
    }

    [Fact]
    public void BuildInfoShowsTheVersionAndTheCheckFindsItLatest()
    {
        string version = File.ReadLines(BuildInfoPath).First();
        using var server = new VersionServer { Latest = version };
        var capo = Host.Asset<VersionCapo>(("LatestUrl", server.Url));
        var go = new GameObject("BuildInfo");
        var label = go.AddComponent<TextMeshProUGUI>();
        Host.Add<BuildInfoView>(go, ("VersionLabel", label), ("VersionCapo", capo));

        Assert.Equal(version, label.text);
        Assert.Equal(VersionStatus.Latest, Check(capo));
    }

    [Fact]
    public void AKnownStatusIsReusedUnlessForced()
    {
        using var server = new VersionServer { Latest = File.ReadLines(BuildInfoPath).First() };
        var capo = Host.Asset<VersionCapo>(("LatestUrl", server.Url));
        Check(capo);
        server.Latest = "99.0.0";

        // The status known from the first check is returned without a new request, even though the
        // server now names a newer version; only force asks again.
        Assert.Equal(VersionStatus.Latest, Check(capo));
        Assert.Equal(1, server.Requests);
        Assert.Equal(VersionStatus.UpdateAvailable, Check(capo, true));
    }

    [Fact]
    public void HttpAndNetworkErrorsAreLoggedAndLeaveTheStatusUnknown()
    {
        var server = new VersionServer();
        var capo = Host.Asset<VersionCapo>(("LatestUrl", server.Url));
        Assert.Equal(VersionStatus.Unknown, Check(capo));
        Assert.Contains(Host.Logs, l => l.Contains("404"));

        // Closing the listener turns the next check into a network failure, which must log exactly
        // one non-empty line.
        server.Dispose();
        Host.Logs.Clear();
        Assert.Equal(VersionStatus.Unknown, Check(capo));
        Assert.NotEmpty(Assert.Single(Host.Logs));
    }

    [Fact]
    public void WithoutBuildInfoTheVersionIsEmptyWithAWarning()
    {
        // The file is renamed rather than deleted and is moved back in finally, so later tests
        // still read the version.
        File.Move(BuildInfoPath, BuildInfoPath + ".off");
        try
        {
            Assert.Equal("", Host.Asset<VersionCapo>().VersionDesc);
            Assert.Contains("Warning: No buildinfo resource available.", Host.Logs);
        }
        finally
        {
            File.Move(BuildInfoPath + ".off", BuildInfoPath);
        }
    }

    /// <summary>
    /// Runs frames, as Unity would while the request is in flight, until the status arrives.
    /// </summary>
    static VersionStatus Check(VersionCapo capo, bool force = false)
    {
        VersionStatus? status = null;
        capo.CheckStatus(s => status = s, force);
        // Polls up to 500 times with 10 ms sleeps; if no status has arrived by then, status.Value
        // throws and the test fails.
        for (int i = 0; status == null && i < 500; i++)
        {
            Thread.Sleep(10);
            Host.Frame();
        }
        return status.Value;
    }
}
