/*
 * When enabled, turns Target on or off depending on whether a gamepad is present, with
 * EnableWhenPresent choosing which way round.
 */
using QuaviTro;
using UnityEngine;

public class GamepadEnabler : MonoBehaviour
{
    [SerializeField]
    private bool EnableWhenPresent = true;
    [SerializeField]
    private GameObject Target;

    private void OnEnable()
    {
        // The check runs only in OnEnable, so connecting or removing a gamepad later has no effect
        // until the next enable; a null Target is ignored.
        if (Target != null)
        {
            if (EnableWhenPresent)
            {
                Target.SetActive(Gamepad.IsGamepadPresent());
            }
            else
            {
                Target.SetActive(!Gamepad.IsGamepadPresent());
            }
        }
    }
}
