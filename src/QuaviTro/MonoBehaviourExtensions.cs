/*
 * Adds DespawnInSecs to any MonoBehaviour. It runs a coroutine on that behaviour that waits the
 * given scaled-time seconds, then returns the GameObject to GOPool.
 */
using System.Collections;
using UnityEngine;

namespace QuaviTro
{
    public static class MonoBehaviourExtensions
    {
        public static Coroutine DespawnInSecs(this MonoBehaviour behaviour, float seconds)
        {
            // The coroutine belongs to the behaviour, so deactivating its object first stops it
            // and the despawn never runs.
            return behaviour.StartCoroutine(DespawnInSecsCo(behaviour, seconds));
        }

        
        private static IEnumerator DespawnInSecsCo(this MonoBehaviour behaviour, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            GOPool.Despawn(behaviour.gameObject);
        }
    }
}
