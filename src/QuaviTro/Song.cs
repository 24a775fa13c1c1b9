using UnityEngine;

namespace QuaviTro
{
    /// <summary>
    /// Base class for single songs: a silent IMusic that never plays, whose members subclasses
    /// override.
    /// </summary>
    public class Song : ScriptableObject, IMusic
    {
        public virtual bool IsPlaying { get { return false; } }
        public virtual float Playhead { get { return 0; } }
        public virtual float Duration { get { return 0; } }
        public virtual void Play(float fadeInDuration) { }
        public virtual void Stop(float fadeOutDuration) { }
    }
}
