/*
 * Moves every live particle of the registered particle systems by one offset. ParticleShifterAdder
 * registers its systems while it is enabled and removes them when it is disabled. Init must run
 * before any add or Shift, because it creates the list and the shared buffer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "FX/Particle Shifter")]
    public class ParticleShifter : ScriptableObject
    {
        const int MaxParticlesPerSystem = 2048;

        List<ParticleSystem> Systems;
        ParticleSystem.Particle[] ParticleBuf;

        public void Init()
        {
            Systems = new List<ParticleSystem>();
            // One buffer is shared by every system, so GetParticles reads at most 2048 particles
            // from each system.
            ParticleBuf = new ParticleSystem.Particle[MaxParticlesPerSystem];
        }

        public void AddParticleSystem(ParticleSystem system)
        {
            Systems.Add(system);
        }

        public void RemoveParticleSystem(ParticleSystem system)
        {
            Systems.Remove(system);
        }

        public void Shift(Vector3 deltaPos)
        {
            for (int i = 0; i < Systems.Count; i++)
            {
                // Empty systems are skipped, so no particles are read or written back for them.
                if (Systems[i].particleCount > 0)
                {
                    int num = Systems[i].GetParticles(ParticleBuf);
                    for (int idx = 0; idx < num; idx++)
                        ParticleBuf[idx].position += deltaPos;
                    // Writes back the same count it read, with only the positions changed.
                    Systems[i].SetParticles(ParticleBuf, num);
                }
            }
        }
    }

    public class ParticleShifterAdder : MonoBehaviour
    {
        [SerializeField] ParticleShifter Shifter;
        [SerializeField] ParticleSystem[] Systems;

        void OnEnable()
        {
            for (int i = 0; i < Systems.Length; i++)
                Shifter.AddParticleSystem(Systems[i]);
        }

        void OnDisable()
        {
            for (int i = 0; i < Systems.Length; i++)
                Shifter.RemoveParticleSystem(Systems[i]);
        }
    }
}
