/*
 * Plays Songs in order, one at a time, moved on by Tick. Play starts the song at CurrentSongIdx.
 * Tick notices when that song has stopped, moves the index on after a song that reached its end,
 * and starts the next song after DelayBetweenSongs with a FadeTime fade-in. After the last song
 * the index returns to 0, and playback either repeats when Loop is set or ends.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "Audio/Playlist")]
    public class MusicPlaylist : ScriptableObject, IMusic
    {
        [SerializeField] public float FadeTime = 0.5f;

        public Song[] Songs;
        public bool Loop;
        public float DelayBetweenSongs;

        /// <summary>
        /// Returns null when no songs are set or the index is past the end.
        /// </summary>
        public Song CurrentSong { get { if (Songs == null || CurrentSongIdx >= Songs.Length) return null; return Songs[CurrentSongIdx]; } }

        public bool IsPlaying { get { return Playing; } }
        bool IsSongPlaying { get { return Songs != null && CurrentSongIdx < Songs.Length && Songs[CurrentSongIdx].IsPlaying; } }

        int CurrentSongIdx;
        bool Playing;
        /// <summary>
        /// Set once the index has moved on and the next song is waiting for StartSongTs; while it
        /// is set, Tick does not move the index on again.
        /// </summary>
        bool SongDue;
        float StartSongTs;

        public void Play(float fadeInDuration)
        {
            Playing = true;
            SongDue = false;
            if (IsSongPlaying)
                Songs[CurrentSongIdx].Stop(Mathf.Min(fadeInDuration, 0.02f));

            Songs[CurrentSongIdx].Play(fadeInDuration);
        }

        public void Stop(float fadeOutDuration)
        {
            Playing = false;
            if (IsSongPlaying)
                Songs[CurrentSongIdx].Stop(fadeOutDuration);
        }

        public void Tick()
        {
            if (Playing && !IsSongPlaying)
            {
                // A song that stopped at or past its duration counts as finished; any earlier stop,
                // or a song due after the delay (its playhead may still be at the end of an
                // earlier pass), just waits for StartSongTs.
                if (!SongDue && Songs[CurrentSongIdx].Playhead >= Songs[CurrentSongIdx].Duration)
                {
                    CurrentSongIdx++;
                    SongDue = true;
                    if (CurrentSongIdx >= Songs.Length)
                    {
                        CurrentSongIdx = 0;
                        if (Loop)
                            StartSongTs = Time.time + DelayBetweenSongs;
                        else
                            Playing = false;
                    }
                    else
                        StartSongTs = Time.time + DelayBetweenSongs;
                }
                else if (Time.time >= StartSongTs)
                {
                    SongDue = false;
                    Songs[CurrentSongIdx].Play(FadeTime);
                }
            }
        }
    }
}
