/*
 * Reports whether a joystick is connected by looking for any non-empty name in Unity's joystick
 * name list. A list holding only empty names counts as no gamepad.
 */
using InControl;
using UnityEngine;

namespace QuaviTro
{
    public static class Gamepad
    {
        public static bool IsGamepadPresent()
        {
            string[] joystickNames = Input.GetJoystickNames();

            if (joystickNames.Length == 0)
            {
                // no joysticks connected
                return false;
            }
            
            for (int i = 0; i < joystickNames.Length; i++)
            {
                if (string.IsNullOrEmpty(joystickNames[i]) == false)
                {
                    // a joystick is connected (assume controller)
                    return true;
                }
            }

            return false;
        }
    }
}
