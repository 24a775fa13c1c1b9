/*
 * Draws an immediate-mode test panel in three columns for trying out audio: songs, UI click and
 * rollover sounds, one-off sound effects, SFX sources and looping GameObjects. Songs play and stop
 * through the shared MusicPlayer, and Update calls its Tick every frame so playlists move on.
 * Looping entries are played and stopped by activating and deactivating their GameObjects.
 */
using UnityEngine;

namespace QuaviTro
{
    public class Soundboard : MonoBehaviour
    {
        [SerializeField] MusicPlayer MusicPlayer;
        [SerializeField] Song[] Songs;
        [SerializeField] UIAudioFx UIAudioFx;
        [SerializeField] OneOffSndFx[] SndFxs;
        [SerializeField] SFX_Source[] Sources;
        [SerializeField] GameObject[] Other;

        //these store the toggle modes
        bool[] SourcesToggles;

        void OnGUI()
        {
            if (Sources !=null)
            {
                // The toggle array is rebuilt whenever its length differs from Sources, which also
                // turns every toggle off; the Sources loop below indexes it in step.
                if(SourcesToggles == null || SourcesToggles.Length !=Sources.Length)
                {
                    SourcesToggles = new bool[Sources.Length];
                }
            }

            // Each Begin call is matched by an End even when a column's array is null, which keeps
            // GUILayout's groups balanced.
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            {
                GUILayout.Label("*** Music ***");
                if (Songs != null)
                {
                    for (int i = 0; i < Songs.Length; i++)
                    {
                        if (Songs[i] != null)
                        {
                            GUILayout.BeginHorizontal();
                            GUILayout.Label(Songs[i].name);
                            if (Songs[i].IsPlaying)
                            {
                                // Stops whatever music the player holds; the button only appears
                                // while this song is playing.
                                if (GUILayout.Button("Stop"))
                                    MusicPlayer.Stop();
                            }
                            else if (GUILayout.Button("Play"))
                                MusicPlayer.Play(Songs[i]);
                            GUILayout.EndHorizontal();
                        }
                    }
                }

                GUILayout.Space(20);
                GUILayout.Label("*** UI ***");
                if (UIAudioFx != null)
                {
                    if (GUILayout.Button("Click"))
                        UIAudioFx.PlayClick();
                    if (GUILayout.Button("Rollover"))
                        UIAudioFx.PlayRollover();
                }
            }
            GUILayout.EndVertical();
            GUILayout.Space(10);
            
            GUILayout.BeginVertical();
            { 
                GUILayout.Label("*** One Off ***");
                if (SndFxs != null)
                {
                    for (int i = 0; i < SndFxs.Length; i++)
                    {
                        if (SndFxs[i] != null)
                        {
                            GUILayout.BeginHorizontal();
                            if (GUILayout.Button(SndFxs[i].name))
                                OneOffSndFx.Play(SndFxs[i]);
                            GUILayout.EndHorizontal();
                        }
                    }
                }

                GUILayout.Space(10);

                //now SFX_Sources

                if(Sources!=null)
                {
                    for(int i=0;i<Sources.Length;i++)
                    {
                        if(Sources[i]!=null)
                        {
                            GUILayout.BeginHorizontal();

                            // A toggle left on calls Play on every OnGUI call, which can happen
                            // several times a frame, so the source repeats as fast as its
                            // MinDelayBetweenClips and free AudioSources allow.
                            SourcesToggles[i] = GUILayout.Toggle(SourcesToggles[i], Sources[i].name);

                            if(SourcesToggles[i])
                            {
                                Sources[i].Play();
                            }

                            GUILayout.EndHorizontal();
                        }
                    }
                }  
            }
            GUILayout.EndVertical();
            GUILayout.Space(10);

            GUILayout.BeginVertical();
            {
                GUILayout.Label("*** Looping ***");

                if (Other != null)
                {
                    for (int i = 0; i < Other.Length; i++)
                    {
                        if (Other[i] != null)
                        {
                            GUILayout.BeginHorizontal();
                            GUILayout.Label(Other[i].name);
                            // activeSelf ignores the parents, so an object that is inactive only
                            // through a parent still shows Stop.
                            if (Other[i].activeSelf)
                            {
                                if (GUILayout.Button("Stop"))
                                    Other[i].SetActive(false);
                            }
                            else if (GUILayout.Button("Play"))
                                Other[i].SetActive(true);
                            GUILayout.EndHorizontal();
                        }
                    }
                }
            }
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
        }

        void Update()
        {
            // Without this call, a playlist started from the board would never move past its first
            // song.
            MusicPlayer.Tick();
        }
    } 
}
