/*
 * Cross-fades between four face profiles (normal, high G, shooting and taking damage) based on
 * timestamps that other code writes to the public Last*Ts fields. Each frame, Update picks the
 * active state by priority from those timestamps. On a state change it starts fading the old
 * profile out and the new one in. On the frames that follow it steps both fades by the time
 * elapsed. Only one fade-in group and one fade-out group are tracked at a time.
 */
using QuaviTro;
using System;
using UnityEngine;

public class EmotionEngine : SingletonBehaviour<EmotionEngine>
{
    private enum EmotionState
    {
        Normal = 0,
        HighG,
        Shooting,
        Damage
    };

    [SerializeField]
    private float DamageDuration = 1f;
    [SerializeField]
    private float ShootDuration = 0.5f;
    [SerializeField]
    private float HighGDuration = 0.25f;
    [SerializeField]
    private float FadeDuration = 0.3f;

    [SerializeField]
    private CanvasGroup NormalProfile;
    [SerializeField]
    private CanvasGroup HighGProfile;
    [SerializeField]
    private CanvasGroup ShootingProfile;
    [SerializeField]
    private CanvasGroup TakingDamageProfile;

    /// <summary>
    /// These timestamps are compared with Time.time, so writers must use that same clock.
    /// </summary>
    [NonSerialized]
    public float LastHighGTs;
    [NonSerialized]
    public float LastDamageTs;
    [NonSerialized]
    public float LastShootingTs;

    private EmotionState State;

    private CanvasGroup FadeInGroup;
    private CanvasGroup FadeOutGroup;

    private void Start()
    {
        // float.MinValue plus any duration still stays far below Time.time, so no timed state is
        // active until a timestamp is written.
        LastHighGTs = float.MinValue;
        LastDamageTs = float.MinValue;
        LastShootingTs = float.MinValue;

        State = EmotionState.Normal;
        NormalProfile.gameObject.SetActive(true);
        NormalProfile.alpha = 1;
        HighGProfile.gameObject.SetActive(false);
        ShootingProfile.gameObject.SetActive(false);
        TakingDamageProfile.gameObject.SetActive(false);
    }

    private void Update()
    {
        float time = Time.time;
        EmotionState newState;
        // A state stays active for its duration after its last timestamp; e.g. LastShootingTs 5.0
        // with ShootDuration 0.5 means Shooting until 5.5, unless HighG is active.
        if (LastHighGTs + HighGDuration > time)
        {
            // Highest Priority
            newState = EmotionState.HighG;
        }
        else if (LastShootingTs + ShootDuration > time)
        {
            newState = EmotionState.Shooting;
        }
        else if (LastDamageTs + DamageDuration > time)
        {
            newState = EmotionState.Damage;
        }
        else 
        {
            newState = EmotionState.Normal;
        }

        if (State != newState)
        {
            // A profile that is still fading out is switched off at once, so only one old profile
            // is fading at a time.
            if (FadeOutGroup != null)
            {
                FadeOutGroup.gameObject.SetActive(false);
                FadeOutGroup = null;
            }
            // Fading starts on the next frame; on this frame the old profile jumps to alpha 1 and
            // the new one to alpha 0.
            FadeOutState(State);
            FadeInState(newState);
            State = newState;
        }
        else 
        { 
            // fade more
            if (FadeInGroup != null) 
            {
                // Alpha rises by deltaTime divided by FadeDuration; with FadeDuration 0.3 and
                // frames of 0.1 s it climbs about 0.33 per frame and reaches 1 after three frames.
                float newAlpha = Mathf.Clamp01(FadeInGroup.alpha + (Time.deltaTime * (1f/ FadeDuration)));
                FadeInGroup.alpha = newAlpha;
                if (newAlpha == 1)
                {
                    FadeInGroup = null;
                }
            }

            if (FadeOutGroup != null)
            {
                float newAlpha = Mathf.Clamp01(FadeOutGroup.alpha - (Time.deltaTime * (1f/FadeDuration)));

                // Once the alpha reaches 0, the profile is deactivated rather than left active
                // while invisible.
                if (newAlpha == 0)
                {
                    FadeOutGroup.gameObject.SetActive(false);
                    FadeOutGroup = null;
                }
                else 
                {
                    FadeOutGroup.alpha = newAlpha;
                }
            }
        }
    }

    private void FadeInState(EmotionState inState)
    {
        CanvasGroup cg = GetProfileFor(inState);
        cg.gameObject.SetActive(true);
        cg.alpha = 0;
        FadeInGroup = cg;
    }

    private void FadeOutState(EmotionState outState)
    {
        CanvasGroup cg = GetProfileFor(outState);
        // The outgoing profile restarts at full alpha, even if it was only partly faded in when
        // the state changed.
        cg.gameObject.SetActive(true);
        cg.alpha = 1;
        FadeOutGroup = cg;
    }

    private CanvasGroup GetProfileFor(EmotionState eState)
    {
        switch(eState)
        {
            case EmotionState.Damage:
                return TakingDamageProfile;
            case EmotionState.Shooting:
                return ShootingProfile;
            case EmotionState.HighG: 
                return HighGProfile;
            // Normal and any unlisted state map to the normal profile.
            default: 
                return NormalProfile;
        }
    }
}
