/*
 * Binds a Toggle to the VSync option: the toggle is read from the options on enable, and each
 * change is written back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuaviTro
{
    public class VSyncToggleCtrl : MonoBehaviour
    {
        [SerializeField] private OptionsCapo Options;
        [SerializeField] private Toggle Toggle;

        
        private void OnEnable()
        {
            Toggle.isOn = Options.VSync;
        }

        
        public void OnToggleValueChanged(bool value)
        {
            Options.VSync = value;
        }
    }
}
