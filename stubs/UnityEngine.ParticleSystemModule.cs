// Stand-in for Unity's UnityEngine.ParticleSystemModule: ParticleSystem with its emission and main
// modules (handles onto the system), Particle, MinMaxCurve and the related enums. A plain system:
// it does not simulate or emit by itself; it holds its live particles in a list, which Emit (as in
// Unity) adds to, Get/SetParticles read and write, and Clear empties.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        TwoConstants = 3
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float m_RateOverTimeMultiplier = 10f;

        [SerializeField]
        private MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);

        [SerializeField]
        private float m_Duration = 5f;

        private readonly List<Particle> m_Particles = new List<Particle>();
        private bool m_Playing;
        private float m_Time;

        public bool isPlaying { get { return m_Playing; } }
        public int particleCount { get { return m_Particles.Count; } }

        /// <summary>Playback position in seconds (not advanced here: the system does not simulate).</summary>
        public float time
        {
            get { return m_Time; }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }

        public void Play()
        {
            foreach (ParticleSystem ps in Targets(true))
            {
                if (!ps.m_Playing)
                {
                    ps.m_Time = 0f;
                }
                ps.m_Playing = true;
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_Playing = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    ps.m_Particles.Clear();
                }
            }
        }

        /// <summary>Removes every live particle; playing goes on.</summary>
        public void Clear()
        {
            foreach (ParticleSystem ps in Targets(true))
            {
                ps.m_Particles.Clear();
            }
        }

        /// <summary>Adds count particles at the system's world position.</summary>
        public void Emit(int count)
        {
            Vector3 pos = transform.position;
            for (int i = 0; i < count; i++)
            {
                Particle p = new Particle();
                p.position = pos;
                m_Particles.Add(p);
            }
        }

        /// <summary>Copies the live particles into the array (as many as fit) and returns how many.</summary>
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        /// <summary>The live particles become the first size entries of the array.</summary>
        public void SetParticles(Particle[] particles, int size = -1)
        {
            int n = size < 0 ? particles.Length : Math.Min(size, particles.Length);
            m_Particles.Clear();
            for (int i = 0; i < n; i++)
            {
                m_Particles.Add(particles[i]);
            }
        }

        private List<ParticleSystem> Targets(bool withChildren)
        {
            List<ParticleSystem> list = new List<ParticleSystem>();
            list.Add(this);
            if (withChildren)
            {
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                {
                    if (!ReferenceEquals(ps, this))
                    {
                        list.Add(ps);
                    }
                }
            }
            return list;
        }

        /// <summary>A handle onto the system: copies of it read and write the same system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float rateOverTimeMultiplier
            {
                get { return m_System.m_RateOverTimeMultiplier; }
                set { m_System.m_RateOverTimeMultiplier = value; }
            }
        }

        /// <summary>A handle onto the system: copies of it read and write the same system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve startLifetime
            {
                get { return m_System.m_StartLifetime; }
                set { m_System.m_StartLifetime = value; }
            }

            /// <summary>Length of one cycle of the system in seconds.</summary>
            public float duration { get { return m_System.m_Duration; } }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        /// <summary>
        /// A value given as a constant or two constants.
        /// </summary>
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField]
            private ParticleSystemCurveMode m_Mode;
            [SerializeField]
            private float m_ConstantMin;
            [SerializeField]
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }

            public ParticleSystemCurveMode mode { get { return m_Mode; } }
            public float constantMax { get { return m_ConstantMax; } }

            /// <summary>
            /// The value at time (0..1 through the curves) with lerpFactor choosing between the min
            /// and max (0 = min, 1 = max).
            /// </summary>
            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Constant:
                        return m_ConstantMax;
                    default:
                        return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                }
            }
        }
    }
}
