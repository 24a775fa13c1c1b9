/*
 * Saves a screenshot at twice screen resolution each time the left mouse button is pressed.
 */
using UnityEngine;

public class SShot : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            print("Screen shot!");
            // The file name never changes, so each capture replaces the previous file.
            ScreenCapture.CaptureScreenshot("Screenshot.png", 2);
        }
    }
}
