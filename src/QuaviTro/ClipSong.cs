/*
 * Plays one AudioClip through an AudioSource that is instantiated from a prefab on the first Play
 * and then reused; IsPlaying and Playhead read that source. Play and Stop each cancel any
 * LeanTween tween on the source object before starting their own volume fade, so two fades never
 * run at once. A Stop with a fade stops and deactivates the source only when the fade completes.
 * OnDestroy destroys the source object.
 */
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "Audio/Clip Song")]
    public class ClipSong : Song
    {
        [SerializeField] private AudioSource AudioSourcePrefab;
        [SerializeField] private AudioClip Clip;

        /// <summary>
        /// Play creates this; until then it is null, so IsPlaying reports false and Playhead
        /// reports 0.
        /// </summary>
        AudioSource Source;

        void Awake()
        {
            Debug.LogFormat("ClipSong[{0}].Awake", name);
        }

        void OnDestroy()
        {
            Debug.LogFormat("ClipSong[{0}].OnDestroy", name);

            if (Source != null)
            {
                Destroy(Source.gameObject);
                Source = null;
            }
        }

        public override bool IsPlaying { get { return Source != null && Source.isPlaying; } }
        public override float Playhead { get { if (Source == null) return 0; else return Source.time; } }
        public override float Duration { get { return Clip.length; } }

        public override void Play(float fadeInDuration = 0)
        {
            if (Source == null)
            {
                Source = Instantiate(AudioSourcePrefab);
                Source.loop = false;
            }

            Source.gameObject.SetActive(true);
            // Cancels a fade-out that is still running from Stop; its completion callback would
            // otherwise stop and deactivate the source that is just starting.
            LeanTween.cancel(Source.gameObject);

            Source.clip = Clip;
            Source.Play();
            if (fadeInDuration > 0)
            {
                Source.volume = 0;
                LeanTween.value(Source.gameObject, (volume) => { Source.volume = volume; }, 0, 1, fadeInDuration).setOnComplete(() => { Source.volume = 1; });
            }
            else
                Source.volume = 1;
        }

        public override void Stop(float fadeOutDuration = 0)
        {
            // A source that has already stopped is left alone, so a second Stop does nothing.
            if (Source != null && Source.isPlaying)
            {
                LeanTween.cancel(Source.gameObject);
                if (fadeOutDuration > 0)
                {
                    LeanTween.value(Source.gameObject, (volume) => { Source.volume = volume; }, 1, 0, fadeOutDuration).setOnComplete(() =>
                    {
                        Source.Stop();
                        Source.gameObject.SetActive(false);
                    });
                }
                else
                {
                    Source.Stop();
                    Source.gameObject.SetActive(false);
                }
            }
        }
    }
}
