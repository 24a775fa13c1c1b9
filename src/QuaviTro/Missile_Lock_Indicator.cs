/*
 * Marker placed on a missile lock, drawing a line back to Origin with the lock count and a fill
 * for lock progress.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuaviTro
{
    public class Missile_Lock_Indicator : MonoBehaviour
    {
		[System.NonSerialized]
		public Transform Origin;

        [SerializeField]
	    private TMP_Text n_locks_text;

        [SerializeField]
	    private Image lock_time_fill;

        [SerializeField]
        private LineRenderer line;

        public void Update_Lock(Vector3 position, float progress, int n_locks)
	    {
            transform.position = position;
            // The line's second point is Origin converted into this object's local space; n_locks
            // must index inside Str.int_0_100.
            line.SetPosition(1, transform.InverseTransformPoint(Origin.position));
		    n_locks_text.text = Str.int_0_100[n_locks];
		    lock_time_fill.fillAmount = Mathf.Clamp01 (progress);
	    }
	}
}
