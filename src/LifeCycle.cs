/*
 * Logs each Unity lifecycle message (Awake, OnEnable, OnDisable, Start, OnDestroy) with the
 * object's name and instance ID.
 */
using UnityEngine;

public class LifeCycle : MonoBehaviour
{
    void Awake()
    {
        Log("Awake");
    }

    void OnEnable()
    {
        Log("OnEnable");
    }

    private void OnDisable()
    {
        Log("OnDisable");
    }

    private void Start()
    {
        Log("Start");
    }

    void OnDestroy()
    {
        Log("OnDestroy");
    }

    void Log(string msg)
    {
        // The instance ID tells apart objects that share a name, such as clones of the same
        // prefab.
        Debug.LogFormat("{0} ({1}):{2}", name, gameObject.GetInstanceID(), msg);
    }
}
