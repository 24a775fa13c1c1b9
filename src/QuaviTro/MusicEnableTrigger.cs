/*
 * Starts or stops music on a shared MusicPlayer when this GameObject is enabled or disabled, as
 * the serialized flags choose. The music is the Playlist if one is set, otherwise the Song.
 * Playing waits Delay seconds in a coroutine, and stopping also cancels a delayed play that has
 * not started yet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuaviTro
{
    public class MusicEnableTrigger : MonoBehaviour
    {
        [SerializeField] MusicPlayer Player;
        [SerializeField] Song Song;
        [SerializeField] MusicPlaylist Playlist;

        [SerializeField] bool PlayOnEnable;
        [SerializeField] bool Restart;
        [SerializeField] bool StopOnEnable;
        [SerializeField] bool StopOnDisable;
        [SerializeField] bool StopSelfOnEnable;
        [SerializeField] bool StopSelfOnDisable;
        [SerializeField] bool StopOthersOnEnable;
        [SerializeField] float Delay;

        IMusic Music { get { return Playlist == null ? (IMusic)Song : Playlist; } }

        void OnEnable()
        {
            // Stops whatever other music the player holds before any play below.
            if (StopOthersOnEnable && (Player.CurrentMusic != Music))
                Player.Stop();

            if (PlayOnEnable)
            {
                // Does not replay the same music while it is already playing, unless Restart is
                // set.
                if (Restart || Player.CurrentMusic != Music || !Player.IsPlaying)
                    StartCoroutine(Play());
            }
            else if (StopSelfOnEnable && (Player.CurrentMusic == Music))
            {
                Player.Stop();
                StopAllCoroutines();
            }
        }

        void OnDisable()
        {
            if (StopSelfOnDisable && (Player.CurrentMusic == Music))
            {
                Player.Stop();
                StopAllCoroutines();
            }
        }

        IEnumerator Play()
        {
            yield return new WaitForSeconds(Delay);
            Player.Play(Music);
        }
    }
}
