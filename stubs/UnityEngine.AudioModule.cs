// Stand-in for Unity's UnityEngine.AudioModule: AudioClip, AudioSource and (namespace
// UnityEngine.Audio) AudioMixer. No sound is made: a playing source's time advances with the
// host's frames (AudioSource.StepAll) through its clip's length; the mixer keeps exposed floats.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int m_Samples;
        private int m_Channels;
        private int m_Frequency;

        private AudioClip()
        {
        }

        /// <summary>Length in seconds: samples / frequency.</summary>
        public float length
        {
            get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0)
            {
                throw new ArgumentException("Length of created clip must be larger than 0", nameof(lengthSamples));
            }
            if (channels <= 0)
            {
                throw new ArgumentException("Number of channels in created clip must be greater than 0", nameof(channels));
            }
            if (frequency <= 0)
            {
                throw new ArgumentException("Frequency in created clip must be greater than 0", nameof(frequency));
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            return clip;
        }
    }

    /// <summary>
    /// Plays its clip in time: while playing, time advances by the frame's unscaled delta; at the
    /// clip's end it stops (time stays at the length) unless loop, which wraps. A source that is
    /// not active and enabled does not play, and deactivating it stops it.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> s_Live = new List<AudioSource>();

        [SerializeField]
        private AudioClip m_Clip;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private bool m_Loop;

        private bool m_Playing;
        private float m_Time;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (!ReferenceEquals(m_Clip, value))
                {
                    // A new clip ends what the old one was playing.
                    m_Playing = false;
                    m_Time = 0f;
                }
                m_Clip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        /// <summary>Playback position in seconds.</summary>
        public float time
        {
            get { return m_Time; }
        }

        public bool isPlaying
        {
            get { return m_Playing && isActiveAndEnabled; }
        }

        /// <summary>Starts the clip from the beginning (nothing happens without a clip or when inactive).</summary>
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Clip == null)
            {
                return;
            }
            m_Time = 0f;
            m_Playing = true;
            if (!s_Live.Contains(this))
            {
                s_Live.Add(this);
            }
        }

        /// <summary>Stops and rewinds to the start.</summary>
        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
        }

        /// <summary>Advances every playing source by dt seconds (the host calls it each frame).</summary>
        internal static void StepAll(float dt)
        {
            for (int i = s_Live.Count - 1; i >= 0; i--)
            {
                AudioSource src = s_Live[i];
                if (src == null || !src.m_Playing)
                {
                    s_Live.RemoveAt(i);
                    continue;
                }
                src.Step(dt);
                if (!src.m_Playing)
                {
                    s_Live.RemoveAt(i);
                }
            }
        }

        internal static void ResetAll()
        {
            s_Live.Clear();
        }

        private void Step(float dt)
        {
            if (!isActiveAndEnabled || m_Clip == null)
            {
                // Unity stops the audio of a deactivated or disabled source.
                Stop();
                return;
            }
            float len = m_Clip.length;
            m_Time += dt;
            if (m_Time >= len)
            {
                if (m_Loop && len > 0f)
                {
                    m_Time = m_Time % len;
                }
                else
                {
                    m_Time = len;
                    m_Playing = false;
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// A mixer asset keeping its exposed float parameters by name. SetFloat exposes a name the
    /// first time (so a host can pre-expose a parameter); GetFloat fails for a name never set.
    /// </summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        internal AudioMixer()
        {
        }

        public bool SetFloat(string name, float value)
        {
            if (name == null)
            {
                return false;
            }
            m_Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            if (name != null && m_Floats.TryGetValue(name, out value))
            {
                return true;
            }
            value = 0f;
            return false;
        }
    }
}
