/*
 * Binds a Toggle to the FullScreen option: the toggle is read from the options on each enable, and
 * each change is written back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuaviTro
{
    public class FullScreenToggleCtrl : MonoBehaviour
    {
        [SerializeField] private OptionsCapo Options;
        [SerializeField] private Toggle Toggle;

        
        private void OnEnable()
        {
            Toggle.isOn = Options.FullScreen;
        }

        
        public void OnToggleValueChanged(bool value)
        {
            Options.FullScreen = value;
        }
    }
}
