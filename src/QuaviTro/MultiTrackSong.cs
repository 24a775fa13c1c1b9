/*
 * Plays several AudioClips together as one song, each through its own AudioSource instantiated
 * from a shared prefab. Play creates the sources lazily and keeps them in TrackSources,
 * index-aligned with TrackClips. OnEnable discards them when the clip count no longer matches, and
 * OnDestroy destroys them. IsPlaying is true while any track plays, Playhead is the furthest track
 * time and Duration is the longest clip. Fades run as a single LeanTween value tween attached to
 * track 0's object, and its callback sets every track's volume at once.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "Audio/Multi-track Song")]
    public class MultiTrackSong : Song
    {
        [SerializeField] private AudioSource AudioSourcePrefab;
        [SerializeField] private AudioClip[] TrackClips;

        AudioSource[] TrackSources;

        void OnEnable()
        {
            // Sources built for a different number of clips would break the index pairing with
            // TrackClips, so they are destroyed here and rebuilt on the next Play.
            if (TrackSources != null && TrackClips.Length != TrackSources.Length)
                DestroyTrackSources();
        }

        void OnDestroy()
        {
            if (TrackSources != null)
                DestroyTrackSources();
        }

        void DestroyTrackSources()
        {
            for (int i = 0; i < TrackSources.Length; i++)
                if (TrackSources[i] != null)
                    Destroy(TrackSources[i].gameObject);
            TrackSources = null;
        }

        public override bool IsPlaying { get { if (TrackSources != null) for (int i = 0; i < TrackSources.Length; i++) if (TrackSources[i] != null && TrackSources[i].isPlaying) return true; return false; } }
        public override float Playhead { get { if (TrackSources == null) return 0; float ph = 0; for (int i = 0; i < TrackSources.Length; i++) if (TrackSources[i] != null) ph = Mathf.Max(ph, TrackSources[i].time); return ph; } }
        public override float Duration { get { float ph = 0; for (int i = 0; i < TrackClips.Length; i++) ph = Mathf.Max(ph, TrackClips[i].length); return ph; } }

        public override void Play(float fadeInDuration = 0)
        {
            if (TrackSources == null || TrackSources.Length == 0)
            {
                TrackSources = new AudioSource[TrackClips.Length];
                for (int i = 0; i < TrackClips.Length; i++)
                {
                    TrackSources[i] = Instantiate(AudioSourcePrefab);
                    TrackSources[i].loop = false;
                    TrackSources[i].name = string.Format("Track[{0}]:{1}", i, TrackClips[i].name);
                    TrackSources[i].clip = TrackClips[i];
                }
            }
            else
            {
                // Replaces only the slots whose source object has been destroyed; the array keeps
                // its length.
                for (int i = 0; i < TrackClips.Length; i++)
                {
                    if (TrackSources[i] == null)
                    {
                        TrackSources[i] = Instantiate(AudioSourcePrefab);
                        TrackSources[i].name = string.Format("Track[{0}]:{1}", i, TrackClips[i].name);
                        TrackSources[i].clip = TrackClips[i];
                    }
                }
            }

            // Fades are attached to track 0's object, so cancelling there also stops a running
            // fade-out and the callback that would stop every track.
            LeanTween.cancel(TrackSources[0].gameObject);

            // Every track starts at the same volume, 0 when fading in, so the tracks rise
            // together.
            float volume = fadeInDuration > 0 ? 0 : 1;
            for (int i = 0; i < TrackSources.Length; i++)
            {
                TrackSources[i].gameObject.SetActive(true);
                TrackSources[i].Play();
                TrackSources[i].volume = volume;
            }

            System.Action<float> VolumeChangedCallback = newVolume => { for (int i = 0; i < TrackSources.Length; i++) TrackSources[i].volume = newVolume; };
            if (fadeInDuration > 0)
                LeanTween.value(TrackSources[0].gameObject, VolumeChangedCallback, 0, 1, fadeInDuration);
        }

        public override void Stop(float fadeOutDuration = 0)
        {
            // Returns early when no track is playing, so a stopped song is not faded again.
            if (TrackSources == null || !IsPlaying)
                return;

            if (fadeOutDuration > 0)
            {
                System.Action<float> VolumeChangedCallback = volume => { for (int i = 0; i < TrackSources.Length; i++) if (TrackSources[i] != null) TrackSources[i].volume = volume; };
                System.Action StopTracksCallback = () =>
                {
                    for (int i = 0; i < TrackSources.Length; i++)
                    {
                        if (TrackSources[i] == null)
                            continue;
                        TrackSources[i].Stop();
                        TrackSources[i].gameObject.SetActive(false);
                    }
                };

                // Tracks are stopped and deactivated only after the fade completes; until then
                // they keep playing at falling volume.
                LeanTween.value(TrackSources[0].gameObject, VolumeChangedCallback, 1, 0, fadeOutDuration).setOnComplete(StopTracksCallback);
            }
            else
            {
                for (int i = 0; i < TrackSources.Length; i++)
                {
                    if (TrackSources[i] == null)
                        continue;
                    TrackSources[i].volume = 0;
                    TrackSources[i].Stop();
                    TrackSources[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
