/*
 * Builds the whole game scene in code and hands its main parts out through public fields. BuildAll
 * names the two layers, makes the shared assets (camera capo, mixer, options, particle shifter),
 * two hostile prefabs and a two-wave flight group config, then the camera rig, the avatar with its
 * gun, the game wired to all of these, and last the screens. The order matters: CameraCapo must
 * exist before the rig and hostile prefabs take it, and Options before BuildOptionControls hands
 * it to each control.
 */
using CatAce;
using Cinemachine;
using QuaviTro;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// The game scene, built in code as the scene file would hold it: the game, the avatar, the camera rig, the
/// screens with their buttons, and the assets and prefabs they point at. Art and sound are blank.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Every hostile prefab is put on this layer.
    /// </summary>
    public const int HostileLayer = 8;
    /// <summary>
    /// The hostile brains avoid this layer: their avoid mask is 1 &lt;&lt; 9, which is 512.
    /// </summary>
    public const int AvoidanceLayer = 9;

    public NomadGame Game;
    public UICapo UI;
    public Avatar Avatar;
    public CameraRig Rig;
    public CameraCapo CameraCapo;
    public OptionsCapo Options;
    public AudioMixer Mixer;
    public FlightGroupConf FlightGroupConf;
    /// <summary>
    /// The five screens in build order (title, options, leaders, credits, pause); Program's status
    /// line lists the open ones in this order.
    /// </summary>
    public UIScreen[] Screens;

    public static GameScene Build()
    {
        var scene = new GameScene();
        scene.BuildAll();
        return scene;
    }

    void BuildAll()
    {
        // The layers are named before any object is placed on them.
        Host.SetLayerName(HostileLayer, "Hostile");
        Host.SetLayerName(AvoidanceLayer, "AI_Avoidance");

        CameraCapo = Host.Asset<CameraCapo>();
        Mixer = new AudioMixer { name = "Master" };
        // Both volume values are set on the mixer before the options asset receives it.
        Mixer.SetFloat("MusicVolume", 0f);
        Mixer.SetFloat("SndFxVolume", 0f);
        Options = Host.Asset<OptionsCapo>(("MasterMixer", Mixer));
        // One particle shifter is shared by the game and by every hostile's damage effect.
        var particleShifter = Host.Asset<ParticleShifter>();
        // Knat has 1 health and HeavyHawk has 3; each gets its own brain, conf and effect prefabs.
        var knat = HostilePrefab("Knat", HostileKind.Knat, 1f, particleShifter);
        var heavyHawk = HostilePrefab("HeavyHawk", HostileKind.HeavyHawk, 3f, particleShifter);
        // Wave one spawns 2 to 3 knats; wave two spawns 2 knats and exactly 1 heavy hawk.
        FlightGroupConf = Host.Asset<FlightGroupConf>(("WaveConfs", new[]
        {
            Wave(Entry(knat, 2, 3)),
            Wave(Entry(knat, 2, 2), Entry(heavyHawk, 1, 1)),
        }));

        BuildCameraRig();

        var avatarGo = new GameObject("Avatar");
        // The body is added before the Avatar component, whose Awake looks it up with
        // GetComponent.
        avatarGo.AddComponent<Rigidbody>().isKinematic = true;
        var avatarGun = Host.Child(avatarGo, "Gun");
        // No FireInterval is passed, so the player's gun keeps Gun's own default; its shots are on
        // Team.Player.
        var gun = Host.Add<Gun>(avatarGun, ("Kind", WeaponKind.MachineGun),
            ("ProjectilePrefab", ProjectilePrefab("PlayerShot", Team.Player)));
        Avatar = Host.Add<Avatar>(avatarGo, ("Weapon", gun));

        // The tracker is handed to the game; hostiles add and remove themselves from it.
        var tracker = new GameObject("OffScreenTracker").AddComponent<OffScreenTracker>();

        // The game comes after the avatar and the shared assets because its fields point at them.
        Game = Host.Add<NomadGame>(new GameObject("NomadGame"),
            ("Conf", FlightGroupConf), ("CameraCapo", CameraCapo), ("ParticleShifter", particleShifter),
            ("TransformShifterCapo", Host.Asset<TransformShifterCapo>()), ("OptionsCapo", Options),
            ("Avatar", Avatar), ("OffScreenTracker", tracker));

        BuildScreens();
    }

    void BuildCameraRig()
    {
        var rigGo = new GameObject("CameraRig");
        // The tag marks this object as the scene's main camera.
        rigGo.tag = "MainCamera";
        rigGo.AddComponent<Camera>();
        var avatarVCam = Host.Child(rigGo, "AvatarVCam").AddComponent<CinemachineVirtualCamera>();
        // The Perlin component gives each virtual camera a noise gain to shake with.
        avatarVCam.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        var screensVCam = Host.Child(rigGo, "ScreensVCam").AddComponent<CinemachineVirtualCamera>();
        screensVCam.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        var blackout = Host.Child(rigGo, "Blackout").AddComponent<PostProcessVolume>();
        Rig = Host.Add<CameraRig>(rigGo, ("Capo", CameraCapo), ("AvatarVCam", avatarVCam),
            ("ScreensVCam", screensVCam), ("BlackoutVolume", blackout));
    }

    void BuildScreens()
    {
        var uiGo = new GameObject("UI", typeof(RectTransform));

        // title and titleScreen are the same component.
        var title = Screen<CATitleScreen>(uiGo, "Title", out var titleView);
        var titleScreen = title;
        Button(titleView, "Start", titleScreen.DoStartClicked);
        Button(titleView, "Options", titleScreen.DoOptionsClicked);
        Button(titleView, "Leaders", titleScreen.DoLeadersClicked);
        // This lambda reads UI when clicked, not now; UI is assigned only after every screen is
        // built.
        Button(titleView, "Credits", () => UI.ShowCreditsScreen());
        Button(titleView, "Quit", titleScreen.DoQuitClicked);

        var options = Screen<OptionsScreen>(uiGo, "Options", out var optionsView);
        BuildOptionControls(optionsView);
        Button(optionsView, "Close", () => UI.ShowTitleScreen());

        var leaders = Screen<CALeaderboardScreen>(uiGo, "Leaders", out var leadersView);
        Button(leadersView, "Start", leaders.DoStartClicked);
        Button(leadersView, "Close", leaders.DoClose);

        var credits = Screen<CreditsScreen>(uiGo, "Credits", out var creditsView);
        Button(creditsView, "Close", () => UI.ShowTitleScreen());

        var pause = Screen<PauseScreen>(uiGo, "Pause", out var pauseView);
        Button(pauseView, "Resume", pause.ResumeClicked);
        Button(pauseView, "Quit", pause.QuitClicked);

        // Program's status reads this array to tell which screens are up.
        Screens = new UIScreen[] { title, options, leaders, credits, pause };
        // UICapo's Start opens the title screen, so the game begins there.
        UI = Host.Add<UICapo>(Host.Child(uiGo, "UICapo"), ("ScreenCapo", Host.Asset<ScreenCapo>()),
            ("TitleScreen", title), ("OptionsScreen", options), ("LeadersScreen", leaders),
            ("CreditsScreen", credits), ("PauseScreen", pause));
    }

    void BuildOptionControls(GameObject view)
    {
        // Each key gets a child named from the enum, so Music gives "MusicVolume", the name a
        // "set" command uses.
        foreach (var key in new[] { OptionsCapo.VolumeKey.Music, OptionsCapo.VolumeKey.SndFx })
        {
            var go = Host.Child(view, key + "Volume");
            var slider = go.AddComponent<Slider>();
            var ctrl = Host.Add<VolumeSliderCtrl>(go, ("Options", Options), ("VolumeKey", key), ("Slider", slider));
            // The listener is what makes a changed slider value reach the options.
            slider.onValueChanged.AddListener(ctrl.OnSliderChanged);
        }

        var qualityGo = Host.Child(view, "Quality");
        var qualitySlider = qualityGo.AddComponent<Slider>();
        // wholeNumbers makes the quality slider snap to whole levels.
        qualitySlider.wholeNumbers = true;
        var quality = Host.Add<QualitySliderCtrl>(qualityGo, ("Options", Options), ("Slider", qualitySlider));
        qualitySlider.onValueChanged.AddListener(quality.OnSliderChanged);

        var resolutionGo = Host.Child(view, "Resolution");
        var dropdown = resolutionGo.AddComponent<TMP_Dropdown>();
        var resolution = Host.Add<ResolutionDropdownCtrl>(resolutionGo, ("Options", Options), ("Dropdown", dropdown));
        dropdown.onValueChanged.AddListener(resolution.OnValueChanged);

        var fullScreenGo = Host.Child(view, "FullScreen");
        var fullScreenToggle = fullScreenGo.AddComponent<Toggle>();
        var fullScreen = Host.Add<FullScreenToggleCtrl>(fullScreenGo, ("Options", Options), ("Toggle", fullScreenToggle));
        fullScreenToggle.onValueChanged.AddListener(fullScreen.OnToggleValueChanged);

        var vSyncGo = Host.Child(view, "VSync");
        var vSyncToggle = vSyncGo.AddComponent<Toggle>();
        var vSync = Host.Add<VSyncToggleCtrl>(vSyncGo, ("Options", Options), ("Toggle", vSyncToggle));
        vSyncToggle.onValueChanged.AddListener(vSync.OnToggleValueChanged);
    }

    /// <summary>
    /// A screen starts hidden; its view holds what it shows.
    /// </summary>
    static T Screen<T>(GameObject parent, string name, out GameObject view) where T : ViewScreen
    {
        // Both the screen and its view start inactive, so Program's "click" finds none of their
        // buttons until the screen is shown.
        var go = Host.Child(parent, name);
        go.SetActive(false);
        view = Host.Child(go, "View");
        view.SetActive(false);
        var uiView = view.AddComponent<UIView>();
        return Host.Add<T>(go, ("View", uiView));
    }

    static void Button(GameObject parent, string name, UnityAction onClick)
    {
        // Each button gets its own child object, named as the "click" command expects.
        Host.Child(parent, name).AddComponent<Button>().onClick.AddListener(onClick);
    }

    static FGWaveConf Wave(params WaveEntry[] entries)
    {
        // Each wave is its own asset holding its entries.
        return Host.Asset<FGWaveConf>(("Entries", entries));
    }

    static WaveEntry Entry(Hostile prefab, int min, int max)
    {
        // The spawn count for the entry ranges from min to max.
        return new WaveEntry { HostilePrefab = prefab, MinSpawnCount = min, MaxSpawnCount = max };
    }

    Hostile HostilePrefab(string name, HostileKind kind, float health, ParticleShifter shifter)
    {
        // Every hostile's brain has a max speed of 15 and a fire distance of 40.
        var brain = Host.Asset<AI_Brain_Conf>(("avoid_mask", (LayerMask)(1 << AvoidanceLayer)), ("max_speed", 15f),
            ("fire_dist", 40f));
        var conf = Host.Asset<HostileConf>(("Kind", kind), ("initial_health", health), ("brain_conf", brain),
            ("Pf_Death_SndFx", SndFxPrefab("Explosion")), ("pf_death_fx", DeathFxPrefab()),
            ("pf_damage_fx", DamageFxPrefab(shifter)), ("TrailPrefab", TrailPrefab()));

        var go = Host.Prefab(name);
        // The hostile is put on HostileLayer.
        go.layer = HostileLayer;
        go.AddComponent<Rigidbody>();
        // A collider of radius 2 gives the hostile its size.
        go.AddComponent<SphereCollider>().radius = 2f;
        var gunGo = Host.Child(go, "Gun");
        // Hostile guns fire at most every 0.25 s; their shots are named after the hostile (e.g.
        // "KnatShot") and belong to Team.Hostiles.
        var gun = Host.Add<Gun>(gunGo, ("Kind", WeaponKind.MachineGun), ("FireInterval", 0.25f),
            ("ProjectilePrefab", ProjectilePrefab(name + "Shot", Team.Hostiles)));
        var trailL = Host.Child(go, "TrailL");
        // The two trail anchors sit below the body, at x -0.5 and x 0.5, one unit down.
        trailL.transform.localPosition = new Vector3(-0.5f, -1f, 0f);
        var trailR = Host.Child(go, "TrailR");
        trailR.transform.localPosition = new Vector3(0.5f, -1f, 0f);
        return Host.Add<Hostile>(go, ("Conf", conf), ("CameraCapo", CameraCapo), ("Weapon", gun),
            ("TrailPositions", new[] { trailL.transform, trailR.transform }));
    }

    static Projectile ProjectilePrefab(string name, Team team)
    {
        // At speed 60 and a lifetime of 1 s, a shot flies 60 units before going back to the pool.
        var conf = Host.Asset<ProjectileConf>(("Team", team), ("Speed", 60f), ("LifeTime", 1f));
        return Host.Add<Projectile>(Host.Prefab(name), ("Conf", conf));
    }

    static OneOffSndFx SndFxPrefab(string name)
    {
        // The two mono clips at 44100 Hz are 22050 and 44100 samples long, so they last 0.5 s and
        // 1 s.
        var clips = new[] { AudioClip.Create(name + "1", 22050, 1, 44100, false), AudioClip.Create(name + "2", 44100, 1, 44100, false) };
        var go = Host.Prefab(name);
        go.AddComponent<AudioSource>();
        return Host.Add<OneOffSndFx>(go, ("ClipSet", Host.Asset<SndFxClipSet>(("Clips", clips))));
    }

    static OneOffFX DeathFxPrefab()
    {
        var go = Host.Prefab("DeathFx");
        Host.Child(go, "Sparks").AddComponent<ParticleSystem>();
        // The death effect lives for 1 s.
        return Host.Add<OneOffFX>(go, ("ttl", 1f));
    }

    static MechDamageFX DamageFxPrefab(ParticleShifter shifter)
    {
        var go = Host.Prefab("DamageFx");
        var fire = Host.Child(go, "Fire").AddComponent<ParticleSystem>();
        var smoke = Host.Child(go, "Smoke").AddComponent<ParticleSystem>();
        var fireMain = fire.main;
        // Fire particles live 0.5 s and smoke particles live 1 s.
        fireMain.startLifetime = 0.5f;
        var smokeMain = smoke.main;
        smokeMain.startLifetime = 1f;
        // The linear curve maps 0 to 0 and 1 to 1, scaling the base rates of 20 fire and 10 smoke.
        return Host.Add<MechDamageFX>(go, ("EmissionMultiplier", AnimationCurve.Linear(0f, 0f, 1f, 1f)),
            ("FirePS", fire), ("FireEmissionRate", 20f), ("SmokePS", smoke), ("SmokeEmissionRate", 10f),
            ("Shifter", shifter));
    }

    static OffsetTrail TrailPrefab()
    {
        // The mesh renderer is its own prefab, reached through the trail's conf.
        var rendererGo = Host.Prefab("TrailRenderer");
        rendererGo.AddComponent<MeshFilter>();
        rendererGo.AddComponent<MeshRenderer>();
        var renderer = rendererGo.AddComponent<DynMeshRenderer>();
        // The width runs from 1 down to 0, so each trail tapers along its length.
        var conf = Host.Asset<OffsetTrailConf>(("WidthCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f)),
            ("RendererPrefab", renderer));
        return Host.Add<OffsetTrail>(Host.Prefab("Trail"), ("Conf", conf));
    }
}
