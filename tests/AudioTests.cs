using System.Linq;
using QuaviTro;
using StandIn;
using UnityEngine;
using Xunit;

public class AudioTests : WorldTest
{
    /// <summary>
    /// A mono clip at 1000 samples per second has secs * 1000 samples and lasts secs seconds, so
    /// 0.5 gives 500 samples, half a second. The int cast drops any fraction of a millisecond.
    /// </summary>
    static AudioClip Clip(string name, float secs) => AudioClip.Create(name, (int)(secs * 1000), 1, 1000, false);
    static AudioSource SrcPrefab() => Host.Prefab("Src").AddComponent<AudioSource>();
    static ClipSong Song(string name, float secs)
    {
        var s = Host.Asset<ClipSong>(("AudioSourcePrefab", SrcPrefab()), ("Clip", Clip(name, secs)));
        s.name = name;
        return s;
    }
    static OneOffSndFx OneOff(string name, float secs)
    {
        var go = Host.Prefab(name);
        go.AddComponent<AudioSource>();
        // The one-off prefab carries its own AudioSource and a clip set holding one clip, so every
        // play uses that clip.
        return Host.Add<OneOffSndFx>(go, ("ClipSet", Host.Asset<SndFxClipSet>(("Clips", new[] { Clip(name, secs) }))));
    }
    /// <summary>
    /// max is the most child AudioSources the source keeps; SfxSourceKeepsTheMinDelayAndThePoolCap
    /// checks that childCount stops at it. minDelay is the least gap in seconds between two plays.
    /// </summary>
    static SFX_Source Sfx(string name, float secs, int max, float minDelay) =>
        Host.Add<SFX_Source>(new GameObject(name), ("pf_src", SrcPrefab()), ("MaxClips", max), ("MinDelayBetweenClips", minDelay),
            ("clip_set", Host.Asset<SndFxClipSet>(("Clips", new[] { Clip(name, secs) }))));
    /// <summary>
    /// Covers every AudioSource the lookup finds, kept only while playing; tests count it or pick
    /// sources out of it by exclusion.
    /// </summary>
    static AudioSource[] Playing() => Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).ToArray();

    [Fact]
    public void PlayerFadesSongsInAndCrossfadesToAMultiTrackSong()
    {
        var player = Host.Asset<MusicPlayer>();
        var song = Song("A", 5f);
        song.Stop(0.5f);
        player.Play(song);
        Host.Frames(15);
        // Single() also asserts that exactly one source plays, the song's own.
        var a = Playing().Single();
        // After 15 frames the fade-in is partway; after 20 more the volume is exactly 1.
        Assert.InRange(a.volume, 0.3f, 0.7f);
        Host.Frames(20);
        Assert.Equal(1f, a.volume);

        var multi = Host.Asset<MultiTrackSong>(("AudioSourcePrefab", SrcPrefab()), ("TrackClips", new[] { Clip("T0", 1f), Clip("T1", 3f) }));
        // A multi-track song lasts as long as its longest track: tracks of 1 s and 3 s give 3.
        Assert.Equal(3f, multi.Duration);
        player.Play(multi);
        Host.Frames(15);
        // Every playing source other than A's belongs to the new song, one per track clip.
        var tracks = Playing().Where(s => s != a).ToArray();
        Assert.Equal(2, tracks.Length);
        Assert.InRange(a.volume, 0.3f, 0.7f);
        Assert.All(tracks, t => Assert.Equal(tracks[0].time, t.time));
        Assert.All(tracks, t => Assert.InRange(t.volume, 0.3f, 0.7f));
        Host.Frames(20);
        // When the crossfade ends, the old song stops and its source's object is deactivated, not
        // destroyed.
        Assert.False(song.IsPlaying);
        Assert.False(a.gameObject.activeSelf);

        // Stop clears CurrentMusic at once while the song keeps playing through its fade-out. 35
        // frames later it has stopped and every track object is inactive.
        player.Stop();
        Assert.Null(player.CurrentMusic);
        Assert.True(multi.IsPlaying);
        Host.Frames(35);
        Assert.False(multi.IsPlaying);
        Assert.All(tracks, t => Assert.False(t.gameObject.activeSelf));
    }

    [Fact]
    public void PlaylistStartsTheNextSongAfterTheDelayThenStopsOrLoops()
    {
        var a = Song("A", 0.5f);
        var b = Song("B", 0.5f);
        var list = Host.Asset<MusicPlaylist>(("Songs", new Song[] { a, b }), ("DelayBetweenSongs", 1f));
        // Runs one frame at a time and ticks the playlist by hand after each one, so the
        // playlist's delays are measured against these frames.
        void Run(int frames) { for (int i = 0; i < frames; i++) { Host.Frame(); list.Tick(); } }

        list.Play(0f);
        // At 45 frames the 0.5 s song A is over and the 1 s delay runs: no song plays, yet the
        // list still counts as playing. 60 frames later B plays, and 30 after that the list, not
        // looping, has ended.
        Run(45);
        Assert.False(a.IsPlaying || b.IsPlaying);
        Assert.True(list.IsPlaying);
        Run(60);
        Assert.True(b.IsPlaying);
        Run(30);
        Assert.False(list.IsPlaying);

        // With Loop set, the list goes back to A after B and its delay instead of ending.
        Host.Set(list, "Loop", true);
        list.Play(0f);
        Run(150);
        Assert.False(a.IsPlaying || b.IsPlaying);
        Assert.True(list.IsPlaying);
        Run(40);
        Assert.True(a.IsPlaying);
    }

    [Fact]
    public void EnableTriggerPlaysAfterItsDelayAndStopsByItsFlags()
    {
        var player = Host.Asset<MusicPlayer>();
        var song = Song("S", 9f);
        var list = Host.Asset<MusicPlaylist>(("Songs", new Song[] { Song("L", 9f) }));
        // The trigger is built inactive so all its fields are set before SetActive(true) runs its
        // enable logic. Every trigger shares the same player and song.
        GameObject Trigger(params (string, object)[] flags)
        {
            var go = new GameObject("Trigger");
            go.SetActive(false);
            Host.Add<MusicEnableTrigger>(go, flags.Concat(new[] { ("Player", (object)player), ("Song", (object)song) }).ToArray());
            return go;
        }

        // The 0.5 s Delay holds playback back: at 20 frames nothing is current, at 40 the list is.
        // Deactivating the trigger clears it at once through StopSelfOnDisable.
        var playList = Trigger(("Playlist", list), ("PlayOnEnable", true), ("StopSelfOnDisable", true), ("Delay", 0.5f));
        playList.SetActive(true);
        Host.Frames(20);
        Assert.Null(player.CurrentMusic);
        Host.Frames(20);
        Assert.Same(list, player.CurrentMusic);
        playList.SetActive(false);
        Assert.Null(player.CurrentMusic);

        player.Play(list);
        Host.Frames(60);
        // StopOthersOnEnable stops whatever the player has current.
        Trigger(("StopOthersOnEnable", true)).SetActive(true);
        Assert.Null(player.CurrentMusic);

        player.Play(song);
        Host.Frames(60);
        // PlayOnEnable on a song that is already playing leaves its playhead where it was (still
        // above 0.9). Adding Restart sends the playhead back near 0.
        Trigger(("PlayOnEnable", true)).SetActive(true);
        Host.Frames(2);
        Assert.True(song.Playhead > 0.9f);
        Trigger(("PlayOnEnable", true), ("Restart", true)).SetActive(true);
        Host.Frames(2);
        Assert.True(song.Playhead < 0.1f);
        // StopSelfOnEnable stops the trigger's own song, which clears CurrentMusic.
        Trigger(("StopSelfOnEnable", true)).SetActive(true);
        Assert.Null(player.CurrentMusic);
    }

    [Fact]
    public void SoundEffectsPlayOnPooledSourcesAndOneOffsDespawnAfterTheirClip()
    {
        var gun = Sfx("Gun", 1f, 4, 0f);
        gun.Play();
        Assert.True(gun.GetComponentInChildren<AudioSource>().isPlaying);

        var boom = OneOff("Boom", 0.5f);
        // The static Play spawns a copy of the prefab. That copy plays, deactivates itself once
        // its 0.5 s clip has run out (by 35 frames), and is reactivated by the next Play.
        OneOffSndFx.Play(boom);
        var fx = Object.FindObjectOfType<OneOffSndFx>();
        Assert.True(fx.GetComponent<AudioSource>().isPlaying);
        Host.Frames(35);
        Assert.False(fx.gameObject.activeSelf);
        OneOffSndFx.Play(boom);
        Assert.True(fx.gameObject.activeSelf);
    }

    [Fact]
    public void SoundboardButtonsAndTogglesPlayAndItsUpdateTicksThePlayer()
    {
        var player = Host.Asset<MusicPlayer>();
        var song = Song("Tune", 9f);
        var ui = Host.Asset<UIAudioFx>(("ClickSndFxPrefab", OneOff("Click", 1f)));
        var gun = Sfx("Gun", 0.05f, 1, 0f);
        var hum = new GameObject("Hum");
        hum.SetActive(false);
        Host.Add<Soundboard>(new GameObject("Board"), ("MusicPlayer", player), ("Songs", new Song[] { song }), ("UIAudioFx", ui),
            ("SndFxs", new[] { OneOff("Boom", 1f) }), ("Sources", new[] { gun }), ("Other", new[] { hum }));
        // Each click is followed by one frame so the board's handler has run before the asserts.
        void Click(string label) { Host.ClickGUI(label); Host.Frame(); }

        // Clicking Play twice is expected to start the song and then activate the Other objects.
        // Clicking Stop twice fades the song out and then deactivates them.
        Click("Play");
        Assert.Same(song, player.CurrentMusic);
        Click("Play");
        Assert.True(hum.activeSelf);
        Click("Stop");
        Host.Frames(40);
        Assert.False(song.IsPlaying);
        Click("Stop");
        Assert.False(hum.activeSelf);

        Click("Click");
        Click("Boom");
        // The UI click effect and the Boom effect spawn one clone each; sorting by name makes the
        // comparison independent of lookup order.
        Assert.Equal(new[] { "Boom(Clone)", "Click(Clone)" }, Object.FindObjectsOfType<OneOffSndFx>().Select(f => f.name).OrderBy(n => n));

        // Gun acts as a toggle. Its clip lasts only 0.05 s, yet the source still plays 10 frames
        // after the first click and is silent 10 frames after the second.
        Click("Gun");
        Host.Frames(10);
        Assert.True(gun.GetComponentInChildren<AudioSource>().isPlaying);
        Click("Gun");
        Host.Frames(10);
        Assert.False(gun.GetComponentInChildren<AudioSource>().isPlaying);

        var next = Song("Next", 1f);
        // Nothing here ticks this playlist: the board's Update drives the player, so the 0.2 s
        // first song gives way to the next within 20 frames.
        player.Play(Host.Asset<MusicPlaylist>(("Songs", new Song[] { Song("First", 0.2f), next })));
        Host.Frames(20);
        Assert.True(next.IsPlaying);
    }

    [Fact]
    public void SfxSourceKeepsTheMinDelayAndThePoolCap()
    {
        var gun = Sfx("Gun", 1f, 2, 0.1f);
        Host.Frames(7);
        // Two plays in the same frame fall inside the 0.1 s minimum delay, so only one source
        // plays.
        gun.Play();
        gun.Play();
        Assert.Single(Playing());
        Host.Frames(7);
        // With the first 1 s clip still playing, the next allowed play adds a second child. The
        // play after that finds both busy and adds no third, because MaxClips is 2.
        gun.Play();
        Host.Frames(7);
        gun.Play();
        Assert.Equal(2, gun.transform.childCount);
        Assert.Equal(2, Playing().Length);
        Host.Frames(60);
        // Once every clip has ended, a play reuses an idle child instead of adding one, so one
        // source plays and the count stays at 2.
        gun.Play();
        Assert.Equal(2, gun.transform.childCount);
        Assert.Single(Playing());
    }

    [Fact]
    public void ClipSetHandsOutEveryClipOncePerPassAndReshuffles()
    {
        var set = Host.Asset<SndFxClipSet>(("Clips", new[] { Clip("a", 1f), Clip("b", 1f), Clip("c", 1f) }));
        // Three passes of three draws each, every draw joined into one string per pass.
        var passes = Enumerable.Range(0, 3).Select(_ => string.Concat(Enumerable.Range(0, 3).Select(__ => set.GetNextClip().name))).ToArray();
        // Each pass, sorted, is abc, so every clip is drawn once per pass; the first two passes
        // differing shows the order was reshuffled.
        Assert.All(passes, p => Assert.Equal("abc", string.Concat(p.OrderBy(c => c))));
        Assert.NotEqual(passes[0], passes[1]);
    }
}
