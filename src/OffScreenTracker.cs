using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the transforms that should be pointed at when they leave the screen; hostiles add
/// themselves on enable and remove themselves on disable.
/// </summary>
public class OffScreenTracker : MonoBehaviour
{
    private readonly List<Transform> TrackedList = new List<Transform>();

    public IReadOnlyList<Transform> Tracked { get { return TrackedList; } }

    public void AddTracked(Transform t)
    {
        TrackedList.Add(t);
    }

    public void RemoveTracked(Transform t)
    {
        TrackedList.Remove(t);
    }
}
