/*
 * Start runs as a coroutine that tests whether it keeps resuming after its component is disabled,
 * its GameObject is deactivated, or the GameObject is destroyed. It logs on each resume, and the
 * flags pick which cases run, in that order.
 */
using UnityEngine;
using System.Collections;

namespace CoroutineTest
{
	public class CoroutineMain : MonoBehaviour
	{
		public bool DisableComponent;
		public bool DisableGameObject;
		public bool DestroyGameObject;

		void OnDisable ()
		{
		}

		void OnDestroy ()
		{
		}

		IEnumerator Start ()
		{
			yield return null;

			if (DisableComponent) {
				enabled = false;
				yield return null; // coroutine continues here
				Debug.LogFormat (this, "Coroutine called when component disabled.");
			}
				
			if (DisableGameObject) {
				gameObject.SetActive (false);
				// This loop never exits, so when this flag is set the destroy case below is not
				// reached.
				while (true) {
					yield return null;
					// continue in in next Late/Update
					Debug.LogFormat (this, "Coroutine called after gameObject[{0}] disabled. activeInHierarchy={1}", name,
						gameObject.activeInHierarchy);
				}
			}
				
			if (DestroyGameObject) {
				Object.Destroy (gameObject);
				yield return null; // coroutine continues here
				Debug.LogFormat (this, "Coroutine called after gameObject destroyed.");
			}
		}
	}
}
