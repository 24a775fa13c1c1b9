/*
 * Drives the QuaviTro example scene frame by frame through Host and Program.Run, then checks
 * waves, hostile flight, guns, damage, menus, camera shake, stats, signals and the AI brain. The
 * helpers share the field S, which only Scene sets, so Scene or Lone must run before Aim or any
 * use of S. Live reads the hostiles alive at that moment, and Kill uses it to remove them by
 * dealing large damage. Two brain tests skip the scene and build a Hostile_Brain on bare bodies.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using QuaviTro;
using StandIn;
using UnityEngine;
using Xunit;

public class GameJobTests : WorldTest
{
    /// <summary>
    /// Scene returned by the last Scene call. Aim and the test bodies read it.
    /// </summary>
    GameScene S;

    // The example's scene after its first frame; with play, Start clicked on the title.
    GameScene Scene(bool play = true)
    {
        S = GameScene.Build();
        Host.Frame();
        if (play)
        {
            Program.Run("click Start");
        }
        return S;
    }

    /// <summary>
    /// Takes a snapshot array, so killing or spawning later does not change a list already taken.
    /// </summary>
    static Hostile[] Live()
    {
        return Brood<Hostile>.Instances.ToArray();
    }

    // The first wave's first ship alone: the others are shot down by their own side.
    Hostile Lone()
    {
        Scene();
        Host.Frames(2);
        // Killed by Team.Hostiles, so these kills add no score. Single throws if more than one
        // ship remains.
        Kill(Live().Skip(1), Team.Hostiles);
        return Live().Single();
    }

    // Runs frames with the avatar kept that far ahead of the ship; gives the times of hostile shots.
    List<float> Aim(Hostile h, int frames, float ahead)
    {
        var times = new List<float>();
        for (int i = 0; i < frames; i++)
        {
            // The counter is compared before and after each frame, so a frame adds at most one
            // time even if several shots fire in it.
            int n = S.Game.Stats.n_hostile_shots_fired;
            // Places the avatar along the ship's up axis, its nose. A negative distance puts the
            // avatar behind the ship.
            S.Avatar.transform.position = h.transform.position + h.transform.up * ahead;
            Host.Frame();
            if (S.Game.Stats.n_hostile_shots_fired > n)
            {
                times.Add(Time.time);
            }
        }
        return times;
    }

    static void Kill(IEnumerable<Hostile> hostiles, Team team = Team.Player)
    {
        // Copies first, because Inflict can deactivate the hostile and change the set being
        // enumerated.
        foreach (var h in hostiles.ToArray())
        {
            h.Inflict(99f, team, Damage_Kind.Projectile);
        }
    }

    [Fact]
    public void WavesSpawnOnePerEntryATickOnTheRingFacingTheAvatarAndAdvanceWhenAllAreKilled()
    {
        // StartGame is called directly and FlightGroup.Tick is run by hand, so the first entry
        // spawns without a frame passing.
        Scene(play: false).Game.StartGame();
        S.Avatar.transform.position = new Vector3(30f, -20f, 0f);
        S.Game.FlightGroup.Tick(Time.time);
        var first = Live().Single();
        var toAvatar = S.Avatar.transform.position - first.transform.position;
        // The spawn sits 100 to 150 from the avatar, on z 0, with its forward axis aimed at the
        // avatar within 0.1°.
        Assert.InRange(toAvatar.magnitude, 100f, 150f);
        Assert.Equal(0f, first.transform.position.z);
        Assert.InRange(Vector3.Angle(first.transform.forward, toAvatar), 0f, 0.1f);

        var counts = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            Host.Frame();
            counts.Add(Hostile.HostileCount);
        }
        // One hostile per tick: 2 after the first frame, then 2 or 3, and the count no longer
        // grows after the second frame.
        Assert.Equal(2, counts[0]);
        Assert.InRange(counts[3], 2, 3);
        Assert.Equal(counts[1], counts[3]);
        // One hostile stays alive, so the wave number stays 1 three frames later.
        Kill(Live().Skip(1));
        Host.Frames(3);
        Assert.Equal(1, S.Game.FlightGroup.CurWaveNumber);
        Kill(Live());
        Host.Frame();
        // Wave 2 begins on the frame after the last kill.
        Assert.Equal(2, S.Game.FlightGroup.CurWaveNumber);
        Host.Frame();
        // One frame into wave 2, a Knat and then a HeavyHawk exist.
        Assert.Equal(new[] { HostileKind.Knat, HostileKind.HeavyHawk }, Live().Select(h => h.Conf.Kind));

        // Two entries of one kind: kills fill the first entry, then the second.
        var knats = S.FlightGroupConf.WaveConfs[0].Entries[0];
        S.FlightGroupConf.WaveConfs[0].Entries = new[] { knats, knats };
        Host.Frame();
        Kill(Live());
        Host.Frames(6);
        Assert.Equal(3, S.Game.FlightGroup.CurWaveNumber);
        Kill(Live());
        Host.Frame();
        Assert.Equal(4, S.Game.FlightGroup.CurWaveNumber);
    }

    [Fact]
    public void ASpawnedHostileFacesTheAvatarAfterItsFirstTickFreshOrTakenBackFromThePool()
    {
        Scene();
        var seen = new HashSet<Hostile>();
        bool reused = false;
        for (int i = 0; i < 130; i++)
        {
            // At frame 120 every hostile is killed, so later spawns can take killed instances back
            // from the pool.
            if (i == 120)
            {
                Kill(Live());
            }
            var before = Live();
            Host.Frame();
            foreach (var h in Live().Except(before))
            {
                // A new ship may still be off by one frame's turn, turn_dps times deltaTime, plus
                // 0.01°.
                float limit = h.Conf.brain_conf.turn_dps * Time.deltaTime;
                Assert.InRange(Vector3.Angle(h.transform.up, S.Avatar.transform.position - h.transform.position), 0f, limit + 0.01f);
                // HashSet.Add returns false for an instance seen before, which marks reuse.
                reused |= !seen.Add(h);
            }
        }
        Assert.True(reused);
    }

    [Fact]
    public void HostilesTurnAtMostTurnDpsWithRollAndFlyAlongTheNoseOnZ0TowardsTheAvatar()
    {
        Scene();
        var h = Live()[0];
        // The ship spawns facing the avatar: the avatar steps aside so that it turns.
        S.Avatar.transform.position = h.transform.position + (h.transform.up + h.transform.right) * 60f;
        var rb = h.GetComponent<Rigidbody>();
        // One 60 fps frame's turn. For example, a turn_dps of 180 gives 3° per frame.
        float maxTurn = h.Conf.brain_conf.turn_dps / 60f;
        bool rolled = false;
        for (int i = 0; i < 180; i++)
        {
            var pos = h.transform.position;
            var up = h.transform.up;
            var v = rb.velocity;
            Host.Frame();
            Assert.Equal(0f, h.transform.position.z);
            // The position advances by the velocity taken before the frame, divided by 60.
            Assert.True((pos + v / 60f - h.transform.position).magnitude < 1e-3f);
            Assert.True(Vector3.Angle(up, h.transform.up) <= maxTurn + 1e-2f);
            // After every frame the ship flies along its nose at exactly max_speed.
            Assert.True((rb.velocity - h.transform.up * h.Conf.brain_conf.max_speed).magnitude < 1e-3f);
            // Roll shows as the right axis tilting out of the plane. By the end the roll has
            // settled below 0.01 and the nose points within 1° of the avatar.
            rolled |= Mathf.Abs(h.transform.right.z) > 0.1f;
        }
        Assert.True(rolled);
        Assert.True(Mathf.Abs(h.transform.right.z) < 0.01f);
        Assert.True(Vector3.Angle(h.transform.up, S.Avatar.transform.position - h.transform.position) < 1f);
    }

    [Fact]
    public void HostileGunSpawnsPooledProjectilesThatFlyAndExpireAndCountsThem()
    {
        var h = Lone();
        // Thirty frames with the avatar 20 ahead give two shots, and both projectiles exist.
        Assert.Equal(2, Aim(h, 30, 20f).Count);
        var shots = Object.FindObjectsOfType<Projectile>();
        Assert.Equal(2, shots.Length);
        Assert.Equal(2, S.Game.Stats.n_hostile_shots_fired);
        var p = shots[0];
        var at = p.transform.position;
        Assert.Empty(Aim(h, 1, -100f));
        // The projectile moved one unit along its own up axis in one frame.
        Assert.True((at + p.transform.up - p.transform.position).magnitude < 1e-3f);
        Assert.Empty(Aim(h, 60, -100f));
        // Sixty frames without new shots leave no projectile alive, so all have expired.
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
        Assert.Equal(3, Aim(h, 60, 20f).Count);
        Assert.Equal(5, S.Game.Stats.n_hostile_shots_fired);
        // Five shots in total but only three KnatShot clones exist, so expired shots are reused
        // from the pool.
        Assert.Equal(3, Engine.Objects.Count(o => o.name == "KnatShot(Clone)"));
    }

    [Fact]
    public void InflictShowsDamageThenKillsOnceWithEffectsScoreAndBump()
    {
        Scene();
        int scored = 0;
        S.Game.ScoreUpdated.AddListener(v => scored = v);
        var h = Live()[0];
        var trails = h.GetComponentsInChildren<OffsetTrail>();
        h.Inflict(0.25f, Team.Player, Damage_Kind.Projectile);
        var fx = h.GetComponentInChildren<MechDamageFX>();
        var fire = fx.GetComponentsInChildren<ParticleSystem>()[0];
        // The fire emission multiplier is the accumulated damage times 20: 0.25 gives 5, then 0.5
        // gives 10.
        Assert.Equal(0.25f * 20f, fire.emission.rateOverTimeMultiplier, 3);
        h.Inflict(0.25f, Team.Player, Damage_Kind.Projectile);
        Assert.Equal(0.5f * 20f, fire.emission.rateOverTimeMultiplier, 3);

        h.Inflict(0.5f, Team.Player, Damage_Kind.Projectile);
        // Accumulated damage reaches 2, yet the score is 100 and the kill count is 1, so the kill
        // is counted once.
        h.Inflict(1f, Team.Player, Damage_Kind.Projectile);
        Assert.Equal(100, S.Game.Score);
        Assert.Equal(100, scored);
        Assert.Equal(1, S.Game.Stats.HostileKills_Total);
        Assert.False(h.gameObject.activeSelf);
        Assert.DoesNotContain(h.transform, S.Game.OffScreenTracker.Tracked);
        // On death, trails and damage FX are unparented and left active, with the fire stopped. A
        // one-off effect and a sound play.
        Assert.All(trails, t => Assert.True(t.gameObject.activeSelf && t.transform.parent == null));
        Assert.True(fx.gameObject.activeSelf && fx.transform.parent == null && !fire.isPlaying);
        Assert.True(Object.FindObjectOfType<OneOffFX>().GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(Object.FindObjectOfType<OneOffSndFx>().GetComponent<AudioSource>().isPlaying);
        Host.Frame();
        // The bump starts at 0.35 and decays by 1 per second: one 60 fps frame gives 0.35 − 1/60.
        Assert.Equal(0.35f - 1f / 60f, S.Rig.AvatarVCam.GetComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain, 3);
        Host.Frames(70);
        // Seventy frames later the detached trails and FX are inactive, and the one-off objects
        // are gone.
        Assert.False(trails[0].gameObject.activeSelf || fx.gameObject.activeSelf);
        Assert.Null(Object.FindObjectOfType<OneOffFX>());
        Assert.Null(Object.FindObjectOfType<OneOffSndFx>());
    }

    [Fact]
    public void EscapePausesEverythingResumeRunsOnAndQuitEndsTheGame()
    {
        Scene();
        Host.Frames(30);
        Program.Run("Escape");
        // Pause sets timeScale to 0. Thirty paused frames leave the hostile's pose and Time.time
        // unchanged.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Pause", ScreenUp(S));
        var h = Live()[0];
        var at = h.transform.position;
        var up = h.transform.up;
        var t = Time.time;
        Host.Frames(30);
        Assert.Equal(at, h.transform.position);
        Assert.Equal(up, h.transform.up);
        Assert.Equal(t, Time.time);

        Program.Run("click Resume");
        Host.Frame();
        Assert.Equal("none", ScreenUp(S));
        Assert.NotEqual(at, h.transform.position);

        int over = -1;
        // Quit dispatches GameOverSignal with score 0. It clears every hostile and returns to the
        // title screen.
        S.Game.GameOverSignal.AddListener(a => over = a.Score);
        Program.Run("Escape");
        Program.Run("click Quit");
        Host.Frame();
        Assert.Equal(0, over);
        Assert.False(S.Game.IsPlaying);
        Assert.Equal(0, Hostile.HostileCount);
        Assert.False(h.gameObject.activeSelf);
        Assert.Equal("Title", ScreenUp(S));
    }

    [Fact]
    public void LeaderboardCreditsAndOptionsGoBackToTheTitleButNotOnTheirFirstTick()
    {
        Scene(play: false);
        // Space is pressed before Leaders opens and does not close it. Escape plus one frame does.
        Host.PressKey(KeyCode.Space);
        Program.Run("click Leaders");
        Assert.Equal("Leaders", ScreenUp(S));
        Program.Run("Escape");
        Host.Frame();
        Assert.Equal("Title", ScreenUp(S));

        // Likewise Escape does not close Credits, which opens in the same step. Space plus a frame
        // does.
        Host.PressKey(KeyCode.Escape);
        Program.Run("click Credits");
        Assert.Equal("Credits", ScreenUp(S));
        Program.Run("Space");
        Host.Frame();
        Assert.Equal("Title", ScreenUp(S));

        Program.Run("click Leaders");
        Program.Run("click Close");
        Host.Frame();
        Assert.Equal("Title", ScreenUp(S));
        Program.Run("click Leaders");
        // Start from the leaderboard begins the game directly.
        Program.Run("click Start");
        Host.Frame();
        Assert.True(S.Game.IsPlaying);
        Assert.Equal("none", ScreenUp(S));
    }

    [Fact]
    public void CameraKeepsTheStrongestBumpDecaysItSetsBlackoutAndHandsTheAvatarPoseOn()
    {
        Scene();
        Assert.True(S.Rig.AvatarVCam.gameObject.activeSelf);
        Assert.Same(S.Avatar.transform, S.Rig.AvatarVCam.Follow);
        S.CameraCapo.Bump(0.5f);
        // The weaker bump is ignored. After 15 frames, 0.5 − 15/60 = 0.25 on both cameras.
        S.CameraCapo.Bump(0.2f);
        Host.Frames(15);
        foreach (var vcam in new[] { S.Rig.AvatarVCam, S.Rig.ScreensVCam })
        {
            Assert.Equal(0.25f, vcam.GetComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain, 3);
        }
        S.CameraCapo.SetBlackout(0.7f);
        Assert.Equal(0.7f, S.Rig.BlackoutVolume.weight);

        S.Avatar.transform.SetPositionAndRotation(new Vector3(5f, 6f, 0f), Quaternion.Euler(0f, 0f, 30f));
        // EndGame turns off the avatar camera and gives the screens camera's Follow target the
        // avatar's position and up axis.
        S.Game.EndGame();
        Assert.False(S.Rig.AvatarVCam.gameObject.activeSelf);
        Assert.Equal(new Vector3(5f, 6f, 0f), S.Rig.ScreensVCam.Follow.position);
        Assert.Equal(S.Avatar.transform.up, S.Rig.ScreensVCam.Follow.up);
    }

    /// <summary>
    /// Empty subclasses used to test two- and three-argument signals and their Hash.
    /// </summary>
    class Two : ASignal<int, string> {}
    class Three : ASignal<int, int, int> {}

    [Fact]
    public void StatsResetPerGameCountShotsByTeamAndSignalsDispatchUnderTheirTypeName()
    {
        Scene(play: false);
        int starts = 0;
        S.Game.GameStartSignal.AddListener(() => starts++);
        Program.Run("click Start");
        // The second Tick at the same time does not fire, so only one player shot is counted.
        Assert.True(S.Avatar.Weapon.Tick(Time.time, 0f, true));
        Assert.False(S.Avatar.Weapon.Tick(Time.time, 0f, true));
        Kill(Live());
        Assert.Equal(1, S.Game.Stats.n_player_shots_fired);
        Assert.Equal(0, S.Game.Stats.n_hostile_shots_fired);
        S.Game.EndGame();
        // Restarting dispatches the start signal again (two starts in all) and zeroes shots and
        // kills.
        S.Game.StartGame();
        Assert.Equal(2, starts);
        Assert.Equal(0, S.Game.Stats.n_player_shots_fired + S.Game.Stats.HostileKills_Total);

        Assert.Equal("QuaviTro.GameStartSignal", S.Game.GameStartSignal.Hash);
        var got = "";
        var two = new Two();
        two.AddListener((a, b) => got += a + b);
        // "1" + "x" gives "1x". The listener-less Three dispatch adds nothing. In the next
        // dispatch, 1+2+3 is summed as ints to 6, giving "1x6".
        two.Dispatch(1, "x");
        new Three().Dispatch(1, 2, 3);
        var three = new Three();
        three.AddListener((a, b, c) => got += a + b + c);
        three.Dispatch(1, 2, 3);
        Assert.Equal("1x6", got);
        Assert.EndsWith("Three", three.Hash);
    }

    [Fact]
    public void BrainSeeksFleesInsideSeekToFleeAndSeeksPastFleeToSeekOrAfterMaxFleeTime()
    {
        var conf = Host.Asset<AI_Brain_Conf>();
        var me = new GameObject("Me").AddComponent<Rigidbody>();
        var brain = new Hostile_Brain(conf, me);
        brain.Reset();
        brain.TargetBody = new GameObject("Target").AddComponent<Rigidbody>();
        var seq = new List<ActionType>();
        // Target distances along y. Fleeing starts somewhere between 2 and 10 and stops between 7
        // and 9. A flee held at 7 lasts past 231 frames but ends by 251.
        foreach (var (y, frames) in new[] { (10f, 1), (10f, 1), (2f, 1), (7f, 1), (9f, 1), (2f, 1), (7f, 230), (7f, 20) })
        {
            brain.TargetBody.position = new Vector3(0f, y, 0f);
            Host.Frames(frames);
            brain.Tick(Time.time);
            // The Avoid flag is masked off, so only seek and flee are compared.
            seq.Add(brain.ActionType & ~ActionType.Avoid);
            // The target is on +y, so seeking steers toward +y and fleeing toward −y.
            Assert.Equal(seq.Last() == ActionType.Seek ? 1f : -1f, Mathf.Sign(brain.SteerForce.y));
        }
        var seek = ActionType.Seek;
        var flee = ActionType.Flee;
        Assert.Equal(new[] { seek, seek, flee, flee, seek, flee, flee, seek }, seq);
    }

    [Fact]
    public void BrainAvoidsWhatTheSphereCastFindsOnItsMaskAndTriggersOnlyWhenAheadAndInRange()
    {
        // Only the avoidance layer is on the mask. The rock sits at (1, 10) with radius 2.
        var conf = Host.Asset<AI_Brain_Conf>(("avoid_mask", 1 << GameScene.AvoidanceLayer));
        var brain = new Hostile_Brain(conf, new GameObject("Me").AddComponent<Rigidbody>());
        brain.Reset();
        brain.TargetBody = new GameObject("Target").AddComponent<Rigidbody>();
        var rock = new GameObject("Rock");
        rock.AddComponent<SphereCollider>().radius = 2f;
        rock.transform.position = new Vector3(1f, 10f, 0f);
        var seen = new List<bool>();
        foreach (var (layer, y) in new[] { (0, 10f), (GameScene.AvoidanceLayer, 10f), (GameScene.AvoidanceLayer, -10f), (0, 25f) })
        {
            rock.layer = layer;
            brain.TargetBody.position = new Vector3(0f, y, 0f);
            Host.Frames(70);
            brain.Tick(Time.time);
            seen.Add(brain.Avoiding == rock.transform);
            seen.Add(brain.SteerForce.x < -1f);
            seen.Add(brain.TriggerMainWeapon);
        }
        // On layer 0 the rock is never avoided. On the mask layer it is found and steering pushes
        // toward −x, whether the target is at y 10 or −10.
        Assert.Equal(new[] { false, false, true, true, true, true, true, true, false, false, false, false }, seen);
    }

    [Fact]
    public void HostilesFireInBurstsOfBurstDurationThenPauseForBurstPause()
    {
        // The first burst runs from time 0, then one starts every BurstDuration + BurstPause: 4 shots 0.25 s apart.
        var times = Aim(Lone(), 290, 20f);
        // Every shot falls in the first second of a two-second cycle. The 290 frames (about 4.8 s)
        // cover three bursts of four.
        Assert.All(times, t => Assert.InRange(t % 2f, 0f, 1f));
        Assert.Equal(new[] { 4, 4, 4 }, times.GroupBy(t => (int)(t / 2f)).Select(g => g.Count()));
    }

    [Fact]
    public void KillsCreditTheirWaveEntryButOnlyPlayerKillsScoreAndCountByKindAndWeapon()
    {
        Scene();
        S.Avatar.Weapon.Kind = WeaponKind.MissileLauncher;
        Host.Frames(3);
        var hs = Live();
        // Impact counts as a collision kill and Missile as a missile kill. Kills by Team.Hostiles
        // add to neither the totals nor the score, which is 2 × 100.
        hs[0].Inflict(1f, Team.Player, Damage_Kind.Impact);
        hs[1].Inflict(1f, Team.Player, Damage_Kind.Missile);
        Kill(hs.Skip(2), Team.Hostiles);
        var st = S.Game.Stats;
        Assert.Equal(new[] { 2, 1, 1, 0 }, new[] { st.HostileKills_Total, st.HostileKills_Collision, st.HostileKills_Missile, st.HostileKills_Gun });
        Assert.Equal(200, S.Game.Score);
        Host.Frames(3);
        // Kills by the hostiles' own side still complete the wave entries, so the waves advance
        // while the score stays 200.
        Kill(Live().Where(h => h.Conf.Kind == HostileKind.Knat), Team.Hostiles);
        Host.Frames(3);
        Assert.Equal(2, S.Game.FlightGroup.CurWaveNumber);
        Kill(Live(), Team.Hostiles);
        Host.Frame();
        Assert.Equal(3, S.Game.FlightGroup.CurWaveNumber);
        Assert.Equal(200, S.Game.Score);
        Assert.Equal(2, st.HostileKills_Total);
    }

    [Fact]
    public void AfterTheLastWaveANewCycleStartsWithOneMoreOfEachEntry()
    {
        Scene();
        var sizes = new List<int>();
        for (int wave = 1; wave <= 6; wave++)
        {
            // Six frames let each wave spawn. Where the size may still be one short, the range
            // accepts either count.
            Host.Frames(6);
            Assert.Equal(wave, S.Game.FlightGroup.CurWaveNumber);
            sizes.Add(Hostile.HostileCount);
            Kill(Live());
            Host.Frame();
        }
        Assert.InRange(sizes[0], 2, 3);
        Assert.Equal(3, sizes[1]);
        Assert.InRange(sizes[2], 3, 4);
        Assert.Equal(5, sizes[3]);
        Assert.InRange(sizes[4], 4, 5);
        // Sizes grow across the waves: 2–3, 3, 3–4, 5, 4–5, then 7.
        Assert.Equal(7, sizes[5]);
    }
}
