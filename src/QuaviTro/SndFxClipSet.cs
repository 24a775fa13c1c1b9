using UnityEngine;

namespace QuaviTro
{
    /// <summary>
    /// Hands out clips in a shuffled order and reshuffles after each full pass.
    /// </summary>
    [CreateAssetMenu(menuName = "Audio/Sound FX Clip Set")]
    public class SndFxClipSet : ScriptableObject
    {
        [SerializeField] AudioClip[] Clips;

        int LastClipIdx = -1;

        void Awake()
        {
            Shuffle();
        }

        public AudioClip GetNextClip()
        {
            // With a single clip this branch runs on every call after the first, so that clip is
            // returned each time.
            if (LastClipIdx + 1 >= Clips.Length)
            {
                LastClipIdx = 0;
                Shuffle();
            }
            else
                LastClipIdx++;

            return Clips[LastClipIdx];
        }

        void Shuffle()
        {
            // Each slot swaps with a strictly later one, since the exclusive upper bound is
            // Clips.Length.
            for (int i = 0; i < Clips.Length - 1; ++i)
            {
                int rnd = Random.Range(i + 1, Clips.Length);
                AudioClip temp = Clips[i];
                Clips[i] = Clips[rnd];
                Clips[rnd] = temp;
            }
        }
    } //class SndFxClipSet
}
