/*
 * Abstract base for weapon components: subclasses must implement Tick, which receives the trigger
 * state and returns a bool, while UiTick defaults to doing nothing.
 */
using QuaviTro;
using UnityEngine;

public abstract class AWeapon : MonoBehaviour
{
    public WeaponKind Kind;

    public abstract bool Tick(float time, float deltaTime, bool triggerDown);

    public virtual void UiTick(float time, float deltaTime)
    {
    }
}
