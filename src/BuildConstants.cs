/*
 * Compile-time build settings: enums for platform, architecture, release type and distribution,
 * plus constants that select one value of each and a version string.
 */
using System;

public static class BuildConstants
{
    public enum Platform
    {
        None,
        PC,
        OSX
    }

    public enum Architecture
    {
        None,
        Windows_x86,
        OSX
    }

    public enum ReleaseType
    {
        None,
        itch_io,
        Playtest,
        Steam,
        NewReleaseType
    }

    public enum Distribution
    {
        None
    }

    public const string version = "release";
    public const ReleaseType releaseType = ReleaseType.itch_io;
    public const Platform platform = Platform.OSX;
    public const Architecture architecture = Architecture.OSX;
    public const Distribution distribution = Distribution.None;

    /// <summary>
    /// The DateTime(long) constructor reads this number as a tick count of 100-nanosecond units, so
    /// the build date is fixed at compile time.
    /// </summary>
    public static readonly DateTime buildDate = new DateTime(636804046691546439);
}
