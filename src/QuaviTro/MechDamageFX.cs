/*
 * Fire and smoke particle effect for a damaged mech, returned through a GameObject pool. Begin
 * activates the object and plays both systems, and SetDamage maps normalized damage through a
 * curve to emission rates. Finish stops emitting and despawns once the longest particle lifetime
 * has passed, while FinishImmediatly clears the particles and despawns at once. Both systems are
 * registered with the ParticleShifter only while the component is enabled.
 */
using QuaviTro;
using UnityEngine;

namespace QuaviTro {
	public class MechDamageFX : MonoBehaviour {
		[SerializeField] AnimationCurve EmissionMultiplier;
		
		[SerializeField] ParticleSystem FirePS;
		[SerializeField] float FireEmissionRate;
		[SerializeField] ParticleSystem SmokePS;
		[SerializeField] float SmokeEmissionRate;

		[SerializeField] ParticleShifter Shifter;


		/// <summary>
		/// Emission modules are structs that write through to their particle systems, so caching
		/// them once in Awake is enough for SetDamage.
		/// </summary>
		ParticleSystem.EmissionModule FireEmission;
		ParticleSystem.EmissionModule SmokeEmission;
		private float FireEmissionDefault;

		void Awake() {
			FireEmission = FirePS.emission;
			SmokeEmission = SmokePS.emission;
		}

		void OnEnable()
		{
			Shifter.AddParticleSystem (FirePS);
			Shifter.AddParticleSystem (SmokePS);
		}

		void OnDisable()
		{
			Shifter.RemoveParticleSystem (FirePS);
			Shifter.RemoveParticleSystem (SmokePS);
		}

		public void Begin()
		{
			gameObject.SetActive (true);
			FirePS.Play();
			SmokePS.Play();
		}

		public void Finish() {
			var despawnTime = Mathf.Max (
				MaxParticleLifetime (FirePS), 
				MaxParticleLifetime (SmokePS));
			// Existing particles keep living, and the despawn delay gives them time to finish.
			FirePS.Stop (false, ParticleSystemStopBehavior.StopEmitting);
			SmokePS.Stop (false, ParticleSystemStopBehavior.StopEmitting);
			this.DespawnInSecs (despawnTime);
		}
		
		public void FinishImmediatly()
		{
			FirePS.Stop (false, ParticleSystemStopBehavior.StopEmitting);
			FirePS.Clear();
			SmokePS.Stop (false, ParticleSystemStopBehavior.StopEmitting);
			SmokePS.Clear();
			GOPool.Despawn (gameObject);
		}

		public void SetDamage(float normalizedDamage)
		{
			// For example, a curve value of 0.5 with FireEmissionRate 20 gives 10 fire particles
			// per second.
			var mult = EmissionMultiplier.Evaluate (normalizedDamage);
			FireEmission.rateOverTimeMultiplier = mult * FireEmissionRate;
			SmokeEmission.rateOverTimeMultiplier = mult * SmokeEmissionRate;
		}

		float MaxParticleLifetime(ParticleSystem ps)
		{
			var mainModule = ps.main;
			var dur = mainModule.startLifetime;
			// Constant modes give an exact maximum. Curve modes are only sampled at the current
			// time, as a fraction of the duration, so that result is an estimate.
			if (dur.mode == ParticleSystemCurveMode.Constant ||
				dur.mode == ParticleSystemCurveMode.TwoConstants) {
				return dur.constantMax;
			}
			Debug.LogWarning ("Sampling max particle lifetime curve at current time.");
			return dur.Evaluate (ps.time / mainModule.duration, 1f);
		}
	}
}
