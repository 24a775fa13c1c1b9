/*
 * Spins this object by a fixed Euler rotation per second; e.g. (0, 90, 0) turns it a quarter turn
 * each second at any frame rate.
 */
using UnityEngine;

public class Rotater : MonoBehaviour
{
    public Vector3 RotationPerSecond;

    private void Update()
    {
        transform.Rotate(RotationPerSecond * Time.deltaTime);
    }
}
