/*
 * Plays one clip from a SndFxClipSet on a pooled instance at a given position, and despawns the
 * instance after that clip's length.
 */
using UnityEngine;

namespace QuaviTro
{
    public class OneOffSndFx : MonoBehaviour
    {
        [SerializeField] SndFxClipSet ClipSet;

        AudioSource AudioSrc;

        public static void Play(OneOffSndFx prefab)
        {
            Play(prefab, Vector3.zero);
        }

        public static void Play(OneOffSndFx prefab, Vector3 position)
        {
            var pkg = GOPool.Spawn(prefab, position, Quaternion.identity);
            pkg.gameObject.SetActive(true);
            pkg.Play();

            // The clip is read after Play has assigned it, so the lifetime matches the clip that
            // was actually chosen.
            pkg.DespawnInSecs(pkg.AudioSrc.clip.length);
        }

        void OnEnable()
        {
            if (AudioSrc == null)
                AudioSrc = GetComponent<AudioSource>();
        }

        void Play()
        {
            AudioSrc.clip = ClipSet.GetNextClip();
            AudioSrc.Play();
        }
    } //class OneOffSndFx
}
