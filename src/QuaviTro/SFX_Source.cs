/*
 * Plays clips from a clip set through a small pool of AudioSources that it creates itself, so
 * clips can overlap. A call made within MinDelayBetweenClips of the last successful play is
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuaviTro
{
    public class SFX_Source : MonoBehaviour
    {
        [SerializeField] AudioSource pf_src;
        [SerializeField] SndFxClipSet clip_set;
        [SerializeField] int MaxClips = 10;
        [SerializeField] float MinDelayBetweenClips;

        List<AudioSource> srcs;

        int clip_idx;
        float LastPlayTs;

        Transform T;

        private void Awake()
        {
            T = GetComponent<Transform>();
            srcs = new List<AudioSource>();
        }

        public void Play()
        {
            Play(T);
        }

        public void Play(Transform fxParent)
        {
            if (Time.time < LastPlayTs + MinDelayBetweenClips)
                return;

            AudioSource src = null;
            // Picks the last idle source in the list. A new source is added only when every source
            // is busy and fewer than MaxClips exist; otherwise the call plays nothing.
            for (int i = 0; i < srcs.Count; i++)
            {
                if (!srcs[i].isPlaying)
                    src = srcs[i];
            }
            if (src == null && srcs.Count < MaxClips)
            {
                // A new source is parented to the fxParent passed on this call and stays there for
                // later plays.
                src = Instantiate(pf_src, fxParent);
                srcs.Add(src);
                src.gameObject.SetActive(true);
            }

            if (src != null)
            {
                src.clip = clip_set.GetNextClip();
                src.Play();

                LastPlayTs = Time.time;
            }
        }
    }
}
