/*
 * Keeps one current IMusic and switches with DefaultFadeDuration fades: Play fades out the music
 * that is playing and fades in the new one, and Stop fades out and clears the current music. When
 * the current music is a playlist, Tick must be called regularly to move it on.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "Audio/Music Player")]
    public class MusicPlayer : ScriptableObject
    {
        [SerializeField] float DefaultFadeDuration = 0.5f;

        MusicPlaylist Playlist;

        public bool IsPlaying { get { return (CurrentMusic != null && CurrentMusic.IsPlaying); } }
        public IMusic CurrentMusic { get; private set; }

        public void Play(IMusic music)
        {
            if (CurrentMusic != null && CurrentMusic.IsPlaying)
                CurrentMusic.Stop(DefaultFadeDuration);

            CurrentMusic = music;
            // Null when the music is a single song, so Tick then does nothing.
            Playlist = music as MusicPlaylist;
            CurrentMusic.Play(DefaultFadeDuration);
        }

        public void Stop()
        {
            if (CurrentMusic != null)
            {
                CurrentMusic.Stop(DefaultFadeDuration);
                CurrentMusic = null;
            }
        }

        public void Tick()
        {
            if (Playlist != null)
                Playlist.Tick();
        }
    }
}
