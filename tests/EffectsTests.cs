using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Growth;
using QuaviTro;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class EffectsTests : WorldTest
{
    /// <summary>
    /// An empty BroodBehaviour subclass gives these tests their own Brood&lt;Unit&gt; registry,
    /// apart from the game's hostiles.
    /// </summary>
    public class Unit : BroodBehaviour
    {
    }

    /// <summary>
    /// xUnit builds a new instance for every test, and Brood's lists are static, so this empties
    /// them before each test.
    /// </summary>
    public EffectsTests()
    {
        Brood<Unit>.Instances.Clear();
        Brood<Unit>.Transforms.Clear();
    }

    static readonly Quaternion Id = Quaternion.identity;

    static Material Mat()
    {
        return new Material((Shader)null);
    }

    [Fact]
    public void WaveHostilesAreBroodUnitsAndQuitReturnsThemToThePool()
    {
        // Builds the game scene and drives it with Program commands until hostiles exist in the
        // Brood registry.
        GameScene.Build();
        Host.Frame();
        Program.Run("Space");
        Program.Run("60");
        var units = Brood<Hostile>.Instances.ToArray();
        // Brood keeps three things in step: transform i belongs to instance i, and that instance's
        // Idx is i.
        Assert.Equal(units.Select(u => u.transform), Brood<Hostile>.Transforms);
        Assert.Equal(Enumerable.Range(0, units.Length), units.Select(u => u.Idx));

        // Quitting from the pause menu sends every hostile back to the Knat pool, and LogStats
        // then reports all of them pooled.
        Program.Run("Escape");
        Program.Run("click Quit");
        Assert.Empty(Brood<Hostile>.Instances);
        GOPool.LogStats();
        Assert.Contains("Pool[Knat]: active:0 pooled:" + units.Length, Host.Logs);
    }

    [Fact]
    public void OneOffFxAndDamageFxPlayShiftAndDespawn()
    {
        var boom = Host.Prefab("Boom");
        // The Sparks child is inactive, so the lookup below passes true to include inactive
        // children.
        Host.Child(boom, "Sparks").AddComponent<ParticleSystem>().gameObject.SetActive(false);
        var fxPrefab = Host.Add<OneOffFX>(boom, ("ttl", 0.5f));
        // once lives for its ttl of 0.5 s; repeating is expected to outlast it and is still active
        // after 36 frames.
        var once = OneOffFX.Play(fxPrefab, Vector3.zero, Id);
        var repeating = OneOffFX.PlayRepeating(fxPrefab, Vector3.zero, Id);
        Assert.True(once.GetComponentsInChildren<ParticleSystem>(true)[0].isPlaying);

        var shifter = Host.Asset<ParticleShifter>();
        shifter.Init();
        var go = Host.Prefab("Damage");
        var fire = Host.Child(go, "Fire").AddComponent<ParticleSystem>();
        var smoke = Host.Child(go, "Smoke").AddComponent<ParticleSystem>();
        var main = fire.main;
        main.startLifetime = 0.3f;
        main = smoke.main;
        main.startLifetime = new ParticleSystem.MinMaxCurve(0.2f, 1f);
        // EmissionMultiplier maps damage linearly onto 0 to 0.5, so damage 0.5 gives 0.25. Fire
        // then emits 20 * 0.25 = 5 and smoke 10 * 0.25 = 2.5.
        var prefab = Host.Add<MechDamageFX>(go, ("EmissionMultiplier", AnimationCurve.Linear(0f, 0f, 1f, 0.5f)),
            ("FirePS", fire), ("FireEmissionRate", 20f), ("SmokePS", smoke), ("SmokeEmissionRate", 10f), ("Shifter", shifter));
        var fx = GOPool.Spawn(prefab, Vector3.zero, Id);
        // Children come back in order, so ps[0] is Fire and ps[1] is Smoke.
        var ps = fx.GetComponentsInChildren<ParticleSystem>();
        fx.Begin();
        fx.SetDamage(0.5f);
        Assert.True(ps[1].isPlaying);
        Assert.Equal(new[] { 5f, 2.5f }, ps.Select(p => p.emission.rateOverTimeMultiplier));
        ps[0].Emit(1);
        // The shifter moves live particles: one emitted at the origin ends at (0, 1, 0).
        shifter.Shift(Vector3.up);
        var buf = new ParticleSystem.Particle[1];
        ps[0].GetParticles(buf);
        Assert.Equal(Vector3.up, buf[0].position);

        // After Finish the effect stays active for a while; it is still active after 36 frames and
        // despawned 30 frames later.
        fx.Finish();
        Host.Frames(36);
        Assert.False(once.gameObject.activeSelf);
        Assert.True(repeating.gameObject.activeSelf);
        Assert.True(fx.gameObject.activeSelf);
        Host.Frames(30);
        Assert.False(fx.gameObject.activeSelf);
        // A despawned effect is no longer shifted, so the particle stays at (0, 1, 0).
        shifter.Shift(Vector3.up);
        ps[0].GetParticles(buf);
        Assert.Equal(Vector3.up, buf[0].position);

        // The pool hands back the same instance. FinishImmediatly clears its particles and
        // despawns it without waiting.
        Assert.Same(fx, GOPool.Spawn(prefab, Vector3.zero, Id));
        fx.Begin();
        fx.FinishImmediatly();
        Assert.Equal(0, ps[0].particleCount);
        Assert.False(fx.gameObject.activeSelf);
    }

    [Fact]
    public void ShifterWaterRotaterRenderQueueAndDynMeshRendererDoTheirWork()
    {
        var capo = Host.Asset<TransformShifterCapo>();
        capo.Init();
        var go = new GameObject("Thing");
        go.transform.localScale = new Vector3(2f, 4f, 1f);
        Host.Add<TransformShifter>(go, ("Capo", capo));
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat();
        var waterFx = Host.Add<WaterFx>(go, ("Speed", 0.5f));
        go.AddComponent<Rotater>().RotationPerSecond = new Vector3(0f, 0f, 90f);
        var queued = Mat();
        Host.Add<RenderQueueSetter>(go, ("m_Entries", new[] { new RenderQueueSetter.Entry { RenderQueue = 3100, Material = queued } }));
        var dyn = go.AddComponent<DynMeshRenderer>();
        // Four frames of 0.25 s add up to one second.
        Host.Frames(4, 0.25f);

        // At 90 degrees per second about z, one second is a quarter turn, which swings the up axis
        // from +y to -x.
        Assert.Equal(-1f, go.transform.up.x, 4);
        Assert.Equal(3100, queued.renderQueue);
        // DynMeshRenderer puts its mesh on a MeshFilter on the same object.
        Assert.Same(dyn.Mesh, go.GetComponent<MeshFilter>().sharedMesh);
        waterFx.Offset(1f, 2f);
        waterFx.Offset(1f, 2f);
        Assert.Equal(new Vector4(-0.5f, -0.5f, 0f, 0f), go.GetComponent<MeshRenderer>().material.GetVector("Vector2_9A1DA22D"));
        // The capo shifts only active shifters. The second shift happens while the object is
        // inactive and is not applied, so the object ends at (1, 0, 0).
        capo.Shift(Vector3.right);
        go.SetActive(false);
        capo.Shift(Vector3.right);
        Assert.Equal(Vector3.right, go.transform.position);
    }

    /// <summary>
    /// The width curve is a constant 2, so ribbon vertices sit 1 to either side of each point.
    /// Points older than 0.6 s are dropped, and a new point comes every 0.25 s.
    /// </summary>
    static OffsetTrail Trail(out Mesh mesh)
    {
        var dyn = Host.Add<DynMeshRenderer>(Host.Prefab("Ribbon"));
        var conf = Host.Asset<OffsetTrailConf>(("WidthCurve", AnimationCurve.Linear(0f, 2f, 1f, 2f)),
            ("RendererPrefab", dyn), ("MaxAge", 0.6f), ("CreationDeltaTime", 0.25f));
        // Begin creates the ribbon renderer from RendererPrefab, and FindObjectOfType then fetches
        // that renderer's mesh.
        var trail = GOPool.Spawn(Host.Add<OffsetTrail>(Host.Prefab("Trail"), ("Conf", conf)), Vector3.zero, Id);
        trail.Begin();
        mesh = Object.FindObjectOfType<DynMeshRenderer>().Mesh;
        return trail;
    }

    // Each tick is 1/8 s by default, and the trail moves 1 along x.
    static void Ticks(OffsetTrail trail, int n, float dt = 0.125f)
    {
        for (int i = 0; i < n; i++)
        {
            // The trail moves before the frame, so TickAll samples the new position.
            trail.transform.position += Vector3.right;
            Host.Frame(dt);
            OffsetTrail.TickAll();
        }
    }

    [Fact]
    public void TrailBuildsARibbonOfTwoVertsAPointAndDespawnsAfterFinish()
    {
        // Six ticks of 1/8 s make 0.75 s, with a point every 0.25 s at x = 2, 4, 6, each giving
        // verts at z = +1 and -1. The triangles join each pair to the next: (0,2,3) and (0,3,1),
        // then (2,4,5) and (2,5,3).
        var trail = Trail(out var mesh);
        Ticks(trail, 6);
        Assert.Equal(new float[] { 2, 2, 4, 4, 6, 6 }, mesh.vertices.Select(v => v.x));
        Assert.Equal(new float[] { 1, -1, 1, -1, 1, -1 }, mesh.vertices.Select(v => v.z));
        Assert.Equal(new[] { 0, 2, 3, 0, 3, 1, 2, 4, 5, 2, 5, 3 }, mesh.triangles);

        trail.Finish();
        // After Finish no new points are added. Four ticks age the last point out and empty the
        // mesh, and one more despawns the trail along with its renderer.
        Ticks(trail, 4);
        Assert.Equal(0, mesh.vertexCount);
        Assert.True(trail.gameObject.activeSelf);
        Ticks(trail, 1);
        Assert.False(trail.gameObject.activeSelf);
        Assert.Null(Object.FindObjectOfType<DynMeshRenderer>());
    }

    [Fact]
    public void TrailDropsPointsOlderThanMaxAgeAndOffsetAllMovesThem()
    {
        var trail = Trail(out var mesh);
        // After 20 ticks (2.5 s) only points younger than 0.6 s remain, at x = 16, 18, 20. The
        // next tick drops 16, whose age is then 0.625, before a new point is due.
        Ticks(trail, 20);
        Assert.Equal(new float[] { 16, 16, 18, 18, 20, 20 }, mesh.vertices.Select(v => v.x));
        Ticks(trail, 1);
        Assert.Equal(new float[] { 18, 18, 20, 20 }, mesh.vertices.Select(v => v.x));
        // OffsetAll raises the existing points by 1. The point added on the next tick, at x = 22,
        // is not raised, so y reads 1, 1, 1, 1, 0, 0.
        OffsetTrail.OffsetAll(Vector3.up);
        Ticks(trail, 1);
        Assert.Equal(new float[] { 1, 1, 1, 1, 0, 0 }, mesh.vertices.Select(v => v.y));
        // A 0.5 s tick ages out 18 and 20 (ages 1.0 and 0.75) and adds a point at 23 at once,
        // since more than 0.25 s has passed.
        Ticks(trail, 1, 0.5f);
        Assert.Equal(new float[] { 22, 22, 23, 23 }, mesh.vertices.Select(v => v.x));
    }

    [Fact]
    public void ClickOnThePlaneMakesSwooshesWithTheirOwnDivergence()
    {
        // The click is turned into a world position through the main camera, which stands 10 units
        // back from the plane.
        var cam = new GameObject("Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
        var shared = Mat();
        var swooshGo = Host.Prefab("Swoosh");
        swooshGo.SetActive(false);
        swooshGo.AddComponent<MeshRenderer>().sharedMaterial = shared;
        var target = new GameObject("Target").transform;
        var clicker = Host.Add<SwooshClicker>(new GameObject("Clicker"),
            ("SwooshPrefab", Host.Add<Swoosh>(swooshGo, ("ScreenDivergence", 0.5f))), ("Target", target));
        Host.Frame();

        // A click three quarters across the screen and halfway up it; both swooshes are expected
        // at the same x.
        var click = new PointerEventData(null) { position = new Vector2(Screen.width * 0.75f, Screen.height * 0.5f) };
        clicker.OnPointerClick(click);
        clicker.OnPointerClick(click);
        var block = new MaterialPropertyBlock();
        // Each swoosh's divergence is read from its own MaterialPropertyBlock. The two must
        // differ, and each must be nonzero and within the 0.5 ScreenDivergence on its larger axis.
        var divergence = Object.FindObjectsOfType<Swoosh>().Select(s =>
        {
            Assert.Equal(5.132f, s.transform.position.x, 2);
            s.GetComponent<Renderer>().GetPropertyBlock(block);
            return block.GetVector("_Divergence");
        }).ToArray();
        Assert.NotEqual(divergence[0], divergence[1]);
        Assert.All(divergence, d => Assert.InRange(Mathf.Max(Mathf.Abs(d.x), Mathf.Abs(d.y)), 0.001f, 0.5f));

        // The target's position is expected in the shared material's _TargetPos after one frame.
        target.position = new Vector3(1f, 2f, 0f);
        Host.Frame();
        Assert.Equal(new Vector4(1f, 2f, 0f, 0f), shared.GetVector("_TargetPos"));
    }

    [Fact]
    public void LimbGrowsBranchesAtTheirOwnRateWithALineEachFromItsGuiButtons()
    {
        var line = Host.Prefab("Line").AddComponent<LineRenderer>();
        // The first two levels branch at every node; with GrowthRate 0, the third level's twigs
        // are expected to stay empty.
        var metas = new[]
        {
            new LimbMeta { MaxNodes = 4, BranchProbability = 1f },
            new LimbMeta { MaxNodes = 3, BranchProbability = 1f },
            new LimbMeta { MaxNodes = 2, GrowthRate = 0f },
        };
        var limb = Host.Add<LimbBehaviour>(new GameObject("Limb"), ("GrowthRate", 1f), ("LineRendererPrefab", line), ("MetaLimbs", metas));
        // The limb state is a private field, so it is read through reflection.
        var state = (LimbState)typeof(LimbBehaviour).GetField("Limb", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(limb);
        // Eight frames of 1/8 s grow the limb at rate 1 before Stop, and the GUI label then shows
        // 4 nodes, the first meta's MaxNodes.
        Host.ClickGUI("Grow");
        Host.Frames(8, 0.125f);
        Host.ClickGUI("Stop");
        Host.Frames(2, 0.125f);
        Assert.Contains("Label:nNodes:4", GUILayout.Drawn);
        var branches = state.Nodes.SelectMany(n => n.Branches).ToArray();
        // Each of the 4 root nodes has one branch.
        Assert.Equal(4, branches.Length);
        Assert.Contains(branches, b => b.Nodes.Count > 0);
        var twigs = branches.SelectMany(b => b.Nodes).SelectMany(n => n.Branches).ToArray();
        Assert.NotEmpty(twigs);
        Assert.All(twigs, t => Assert.Empty(t.Nodes));
        // One LineRenderer per branch, plus one for the root.
        Assert.Equal(state.CountBranches() + 1, Object.FindObjectsOfType<LineRenderer>().Length);

        // Reset empties the nodes and removes every branch line, leaving only the root line with a
        // single point.
        Host.ClickGUI("Reset");
        Host.Frames(2);
        Assert.Contains("Label:nNodes:0", GUILayout.Drawn);
        Assert.Empty(state.Nodes);
        Assert.Equal(1, Object.FindObjectsOfType<LineRenderer>().Single().positionCount);
    }

    [Fact]
    public void TerrainCellsHaveTheirOwnFourVertsOnTheHeightGrid()
    {
        var p = new TerrainParams { Size = new Vec2i { X = 2, Y = 3 }, CellSize = 2f };
        var go = Host.Add<DynTerrain>(new GameObject("Terrain"), ("_Material", Mat()), ("_TerrainParams", p)).gameObject;
        var mesh = go.GetComponent<MeshFilter>().sharedMesh;
        var v = mesh.vertices;
        var t = mesh.triangles;
        Assert.Equal(36, t.Length);
        for (int x = 0; x < 2; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                // Cell (x, y) owns four vertices starting at (x * 3 + y) * 4 and six indices
                // starting at the cell index times 6. Cell (1, 2) starts at vertex 20 and index
                // 30; the 6 cells give 36 indices.
                int b = (x * 3 + y) * 4;
                Assert.Equal(new[] { b, b + 1, b + 2, b + 2, b + 3, b }, t.Skip(b / 4 * 6).Take(6));
                // The first and third vertices are diagonal corners, taking their heights from
                // grid points (x, y) and (x + 1, y + 1).
                Assert.Equal(new Vector3(x * 2, p.GetVertexHeight(x, y), y * 2), v[b]);
                Assert.Equal(new Vector3(x * 2 + 2, p.GetVertexHeight(x + 1, y + 1), y * 2 + 2), v[b + 2]);
            }
        }
        // A 2 by 3 grid of cells has 3 by 4 grid points, and all 12 of their heights are distinct.
        Assert.Equal(12, Enumerable.Range(0, 12).Select(i => p.GetVertexHeight(i / 4, i % 4)).Distinct().Count());
    }

    [Fact]
    public void TreeFromTheSameSeedIsTheSameRingsPlusCapAndRandomIsRestored()
    {
        var p = new TreeParams { Seed = 7, RootBranch = new BranchParams { NSides = 4, Length = 2f, SegmentLength = 0.5f,
            RadiusEase = EaseType.Linear, CrinklinessFactor = 1f, CrinklinessEase = EaseType.ConstOne } };
        // Seeding with 1 and reading a value records the next draw. Seeding again and building the
        // tree must leave the global Random at that same point.
        Random.InitState(1);
        float next = Random.value;
        Random.InitState(1);
        var go = Host.Add<ProcTree>(new GameObject("Tree"), ("_TreeParams", p), ("BranchMaterial", Mat())).gameObject;
        Assert.Equal(next, Random.value);
        var mesh = go.GetComponent<MeshFilter>().sharedMesh;
        var v = mesh.vertices;
        var t = mesh.triangles;
        // Five rings of four vertices, plus one cap vertex.
        Assert.Equal(4 * 5 + 1, v.Length);
        Assert.Equal((3 * 4 * 2 + 5) * 3, t.Length);
        Assert.Equal(new Vector3(1f, 0f, 0f), v[0]);
        // The first quad's two triangles join vertices 0 and 1 of the first ring to 5 and 6 of the
        // next.
        Assert.Equal(new[] { 1, 0, 5, 5, 6, 1 }, t.Take(6));
        // Triangle 24 joins ring vertices 15 and 16 to the last vertex, 20.
        Assert.Equal(new[] { 15, 20, 16 }, t.Skip(24 * 3).Take(3));

        var other = Host.Add<ProcTree>(new GameObject("Tree2"), ("_TreeParams", p), ("BranchMaterial", Mat()));
        // The same seed gives identical vertices on a second tree.
        Assert.Equal(v, other.GetComponent<MeshFilter>().sharedMesh.vertices);
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal(2, Host.Logs.Count(l => l.StartsWith("Last seg")));
        // A new seed, applied by re-enabling the object, rebuilds the same mesh object with
        // different vertices.
        p.Seed = 8;
        go.SetActive(false);
        go.SetActive(true);
        Assert.NotEqual(v, mesh.vertices);

        // A length that is no whole number of segments ends with the rest: 5.2 is ten 0.5 steps and 0.2.
        var straight = TreeControlGen.GenerateBranchControlNodes(Vector3.zero, Id, new BranchParams { Length = 5.2f });
        Assert.Equal(5.2f, straight.GetNode(straight.NNodes - 1).Position.y, 4);
    }

    [Fact]
    public void EaseTypesMapToTheirCurves()
    {
        // Each EaseType in turn, evaluated at t = 0.25: 1 and 0 first, then t to the powers 1 to 5
        // (0.25 down to 0.0009765625), then 0.578125 and 0.15625.
        Assert.Equal(new[] { 1f, 0f, 0.25f, 0.0625f, 0.015625f, 0.00390625f, 0.0009765625f, 0.578125f, 0.15625f },
            Enumerable.Range(0, 9).Select(e => Ease.Evaluate((EaseType)e, 0.25f)));
    }

    [Fact]
    public void PoolWarmsUpToSizeReusesFromTheEndAndPlacesLocalOrWorld()
    {
        var prefab = Host.Prefab("Crate");
        // Warming to 2 and then to 3 tops the pool up to 3 rather than adding 5.
        GOPool.WarmPool(prefab, 2);
        GOPool.WarmPool(prefab, 3);
        GOPool.LogStats();
        Assert.Equal("Pool[Crate]: active:0 pooled:3", Host.Logs.Last());
        var parent = new GameObject("Parent").transform;
        parent.position = Vector3.right * 10f;
        // By default the position is local to the parent, so (1, 1, 1) under a parent at (10, 0,
        // 0) lands at (11, 1, 1). Passing true keeps it as a world position.
        var a = GOPool.Spawn(prefab, Vector3.one, Id, parent);
        var b = GOPool.Spawn(prefab, Vector3.one, Id, parent, true);
        // Warmed instances wait inactive, and Spawn leaves turning them on to its caller.
        Assert.False(a.activeSelf);
        Assert.Equal(new Vector3(11f, 1f, 1f), a.transform.position);
        Assert.Equal(Vector3.one, b.transform.position);

        // Despawn deactivates the object and unparents it; passing true keeps the parent.
        GOPool.Despawn(a);
        GOPool.Despawn(b, true);
        Assert.Null(a.transform.parent);
        Assert.False(a.activeSelf);
        Assert.Same(parent, b.transform.parent);
        // The most recently despawned instance, b, is reused first.
        Assert.Same(b, GOPool.Spawn(prefab, Vector3.zero, Id));
        GOPool.ClearPools();
        // After ClearPools the pool no longer knows b, so despawning it throws.
        Assert.Throws<KeyNotFoundException>(() => GOPool.Despawn(b));
    }

    [Fact]
    public void BroodSwapRemoveKeepsIdxAndTransformsAligned()
    {
        var prefab = Host.Add<Unit>(Host.Prefab("Unit"));
        var u = Enumerable.Range(0, 4).Select(i => Brood<Unit>.Spawn(prefab, Vector3.right * i, Id)).ToArray();
        // Removing index 1 moves the last unit, u[3], into that slot with Idx 1, keeping Instances
        // and Transforms aligned.
        Brood<Unit>.Despawn(u[1]);
        Assert.Equal(new[] { u[0], u[3], u[2] }, Brood<Unit>.Instances);
        Assert.Equal(1, u[3].Idx);
        Assert.Same(u[3].transform, Brood<Unit>.Transforms[1]);
        Brood<Unit>.Despawn(u[2]);
        Assert.Equal(new[] { u[0].transform, u[3].transform }, Brood<Unit>.Transforms);
        // OffsetAll moves only registered units: u[3] goes from (3, 0, 0) to (3, 1, 0), while
        // despawned u[1] stays at (1, 0, 0).
        Brood<Unit>.OffsetAll(Vector3.up);
        Assert.Equal(new Vector3(3f, 1f, 0f), u[3].transform.position);
        Assert.Equal(Vector3.right, u[1].transform.position);
        // The last despawned unit, u[2], comes back active and is appended at the end with Idx 2.
        Assert.Same(u[2], Brood<Unit>.Spawn(prefab, Vector3.zero, Id));
        Assert.True(u[2].gameObject.activeSelf);
        Assert.Equal(2, u[2].Idx);
    }
}
