using QuaviTro;
using UnityEngine;

/// <summary>
/// Fires one pooled projectile from its own transform at most once per FireInterval while the
/// trigger is down.
/// </summary>
public class Gun : AWeapon
{
    [SerializeField]
    private Projectile ProjectilePrefab;
    [SerializeField]
    private float FireInterval = 0.1f;

    // Starts far in the past so the first pull fires at once.
    private float LastFireTs = float.NegativeInfinity;

    public override bool Tick(float time, float deltaTime, bool triggerDown)
    {
        if (!triggerDown || time < LastFireTs + FireInterval)
        {
            return false;
        }

        LastFireTs = time;
        var projectile = GOPool.Spawn(ProjectilePrefab, transform.position, transform.rotation);
        // Instances taken back from the pool are still inactive.
        projectile.gameObject.SetActive(true);
        NomadGame.S.Stats.Shot_Fired(projectile);
        return true;
    }
}
