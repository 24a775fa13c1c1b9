using System.Linq;
using System.Text.RegularExpressions;
using CoroutineTest;
using StandIn;
using UnityEngine;
using Xunit;

public class EngineProbeTests : WorldTest
{
    [Fact]
    public void LifeCycleMainLogsInUnitysOrder()
    {
        var sceneDisabled = new GameObject("scene_disabled");
        sceneDisabled.SetActive(false);
        var enabledPf = Host.Prefab("pf_enabled");
        var disabledPf = Host.Prefab("pf_disabled");
        disabledPf.SetActive(false);
        Host.Add<LifeCycleMain>(new GameObject("Main"), ("scene_disabled", Host.Add<LifeCycle>(sceneDisabled)),
            ("pf_enabled", Host.Add<LifeCycle>(enabledPf)), ("pf_disabled", Host.Add<LifeCycle>(disabledPf)));
        Host.Frames(3);
        // After three frames, destroying the scene object must add its OnDisable and then
        // OnDestroy, the last two expected lines.
        Object.Destroy(sceneDisabled);
        Host.Frame();

        // Strips a space and bracketed number, so "pf_enabled(Clone) (3):Awake" compares as
        // "pf_enabled(Clone):Awake".
        var logs = Host.Logs.Select(l => Regex.Replace(l, @" \(\d+\)", ""));
        Assert.Equal(new[]
        {
            "Instantiating prefabs", "pf_enabled(Clone):Awake", "pf_enabled(Clone):OnEnable",
            "Enabling disabled", "scene_disabled:Awake", "scene_disabled:OnEnable",
            "pf_disabled(Clone):Awake", "pf_disabled(Clone):OnEnable",
            "pf_enabled(Clone):Start", "scene_disabled:Start", "pf_disabled(Clone):Start",
            "scene_disabled:OnDisable", "scene_disabled:OnDestroy",
        }, logs);
    }

    [Fact]
    public void CoroutineRunsOnOnlyAfterTheComponentIsDisabled()
    {
        foreach (var flag in new[] { "DisableComponent", "DisableGameObject", "DestroyGameObject" })
        {
            // Each flag gets its own CoroutineMain, named after the flag and given the flag with
            // true.
            Host.Add<CoroutineMain>(new GameObject(flag), (flag, true));
        }
        Host.Frames(5);

        // Across all three objects, exactly one line is logged in five frames.
        Assert.Equal(new[] { "Coroutine called when component disabled." }, Host.Logs);
    }
}
