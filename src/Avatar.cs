using UnityEngine;

/// <summary>
/// The player's ship: its body is what hostiles chase, its weapon decides how kills are counted.
/// </summary>
public class Avatar : MonoBehaviour
{
    public AWeapon Weapon;

    public Rigidbody Rb { get; private set; }

    private void Awake()
    {
        Rb = GetComponent<Rigidbody>();
    }
}
