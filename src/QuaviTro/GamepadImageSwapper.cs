/*
 * Picks the gamepad or keyboard sprite for an Image from Gamepad.IsGamepadPresent, checked only
 * when the object is enabled.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;

namespace QuaviTro
{
    public class GamepadImageSwapper : MonoBehaviour
    {
        [SerializeField] private Image Image;
        [SerializeField] private Sprite KeyboardSprite;
        [SerializeField] private Sprite GamepadSprite;

        
        private void OnEnable()
        {
            if (Gamepad.IsGamepadPresent())
            {
                Image.sprite = GamepadSprite;
            }
            else
            {
                Image.sprite = KeyboardSprite;
            }
        }
    }
}
