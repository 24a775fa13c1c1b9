using CatAce;
using QuaviTro;
using UnityEngine;

/// <summary>
/// The game loop: starts, pauses, resumes and ends a game, ticks the waves, hostiles, trails and
/// camera while playing, and keeps the score.
/// </summary>
public class NomadGame : SingletonBehaviour<NomadGame>
{
    [SerializeField]
    private FlightGroupConf Conf;
    [SerializeField]
    private CameraCapo CameraCapo;
    [SerializeField]
    private ParticleShifter ParticleShifter;
    [SerializeField]
    private TransformShifterCapo TransformShifterCapo;
    [SerializeField]
    private OptionsCapo OptionsCapo;

    public Avatar Avatar;
    public OffScreenTracker OffScreenTracker;

    public readonly GameStartSignal GameStartSignal = new GameStartSignal();
    public readonly GameOverSignal GameOverSignal = new GameOverSignal();
    public readonly ScoreUpdated ScoreUpdated = new ScoreUpdated();

    public ShipActions ShipActions { get; private set; }
    public GameStats Stats { get; private set; }
    public int Score { get; private set; }
    public bool IsPlaying { get; private set; }
    public bool IsPaused { get; private set; }

    public FlightGroup FlightGroup { get; private set; }

    public override void Awake()
    {
        base.Awake();

        ShipActions = new ShipActions();
        Stats = new GameStats();
        FlightGroup = new FlightGroup();

        // These assets keep lists that must exist before anything registers with them.
        ParticleShifter.Init();
        TransformShifterCapo.Init();
        // Applies the saved options.
        OptionsCapo.Init();
        CatAceSocial.Init();
    }

    private void Update()
    {
        if (!IsPlaying || IsPaused)
        {
            return;
        }

        FlightGroup.Tick(Time.time);
        if (FlightGroup.IsWaveComplete)
        {
            FlightGroup.StartNextWave();
        }

        Hostile.AIUpdateAll(Time.time);
        Hostile.TickAll(Time.time, Time.deltaTime);
        OffsetTrail.TickAll();
        CameraCapo.Tick();

        if (ShipActions.Cancel.WasPressed)
        {
            // Time stands still while paused; nothing above runs until ResumeGame.
            IsPaused = true;
            Time.timeScale = 0f;
            UICapo.S.ShowPauseScreen();
        }
    }

    public void StartGame()
    {
        Score = 0;
        Stats.Reset();
        FlightGroup.Init(Conf);
        CameraCapo.AvatarTrans = Avatar.transform;
        UICapo.S.CloseScreens();
        CatAceSocial.OnGameStart();

        IsPlaying = true;
        IsPaused = false;
        GameStartSignal.Dispatch();
    }

    public void ResumeGame()
    {
        // Time runs again before the screen closes, since its hide waits in scaled time.
        IsPaused = false;
        Time.timeScale = 1f;
        UICapo.S.CloseScreens();
    }

    public void EndGame()
    {
        IsPlaying = false;
        IsPaused = false;
        Time.timeScale = 1f;

        Brood<Hostile>.DespawnAll();
        CameraCapo.AvatarTrans = null;
        CatAceSocial.OnGameOver(Score);
        GameOverSignal.Dispatch(new GameOverArgs { Score = Score });
        UICapo.S.ShowTitleScreen();
    }

    /// <summary>
    /// Only a player kill scores; every kill counts towards the wave.
    /// </summary>
    public void HostileKilled(Hostile hostile, Team team, Damage_Kind kind)
    {
        Stats.HostileKilled(hostile, team, kind, Avatar.Weapon.Kind);
        FlightGroup.HostileKilled(hostile);

        if (team == Team.Player)
        {
            Score += hostile.Conf.ScoreValue;
            ScoreUpdated.Dispatch(Score);
        }
    }
}
