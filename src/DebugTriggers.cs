using UnityEngine;

/// <summary>
/// Logs this object's trigger enter and exit events with the other collider's name, for debugging.
/// </summary>
public class DebugTriggers : MonoBehaviour
{
    [SerializeField]
    private bool LogStay = false;

    void OnTriggerEnter(Collider other)
    {
        Debug.LogFormat("{0}.OnTriggerEnter({1})", name, other.name);
    }

    void OnTriggerStay(Collider other)
    {
        // Stay events are logged only when enabled, because they fire on every physics step while
        // overlapping.
        if (!LogStay)
        {
            return;
        }

        Debug.LogFormat("{0}.OnTriggerStay({1})", name, other.name);
    }

    void OnTriggerExit(Collider other)
    {
        Debug.LogFormat("{0}.OnTriggerExit({1})", name, other.name);
    }

}
