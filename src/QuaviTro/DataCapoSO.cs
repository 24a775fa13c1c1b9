/*
 * Shared small types for the game, with only declarations and no behavior. They cover an integer
 * grid pair, an easing delegate, and enums for damage, easing, version status, teams, AI actions,
 * weapons and hostiles. There are also interfaces for signals and music playback, tag constants,
 * and the score payload for game over.
 */
using QuaviTro.Social;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace QuaviTro
{ 
    /// <summary>
    /// Serializable, so Unity can store it in inspector fields and assets.
    /// </summary>
    [System.Serializable]
    public struct Vec2i
    {
        public int X;
        public int Y;
    }

    public enum Damage_Kind
    {
        Projectile,
        Missile,
        Impact,
        Beam
    }

    public interface ISignal
    {
        string Hash { get; }
    }

    public delegate float EaseFunc(float t);
    public enum EaseType
    {
        ConstOne,
        ConstZero,
        Linear,
        InQuadratic,
        InCubic,
        InQuartic,
        InQuintic,
        OutCubic,
        InOutCubic,
    }

    public interface IMusic
    {
        bool IsPlaying { get; }
        void Play(float fadeInDuration);
        void Stop(float fadeOutDuration);
    }

    public enum VersionStatus
    {
        Unknown,
        Latest,
        UpdateAvailable
    }

    public static class Tags
    {
        public const string Player_Avatar_Vcam = "Player_Avatar_Vcam";
        public const string SteamLeaderBoardUI = "";
    }

    public enum Team
    {
        Player,
        Hostiles
    }

    /// <summary>
    /// Members are distinct powers of two, so they combine bitwise: Seek | Flee gives 6. No member
    /// is zero, so an empty combination has no name.
    /// </summary>
    [Flags]
    public enum ActionType
    {
        Idle = 1, 
        Seek = 2,
        Flee = 4,
        Pursue = 8,
        Evade = 16,
        Wander = 32,
        Avoid = 64,
    }

    public enum WeaponKind
    {
        MachineGun,
        SpreadGun,
        Cannon,
        MissileLauncher,
        Laser
    }

    public enum HostileKind
    {
        Knat,
        HeavyHawk,
        DualSparrow
    }

    public struct GameOverArgs
    {
        public int Score;
    }
}
