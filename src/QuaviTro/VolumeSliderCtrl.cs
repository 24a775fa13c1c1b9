/*
 * Binds a slider to one volume stored in decibels, converting with linear = 10^(dB/20) and dB =
 * 20·log10(linear). For example, 0 dB shows 1 and −6 dB shows about 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuaviTro
{
    public class VolumeSliderCtrl : MonoBehaviour
    {
        [SerializeField] private OptionsCapo Options;
        [SerializeField] private OptionsCapo.VolumeKey VolumeKey;
        [SerializeField] private Slider Slider;

        
        private void OnEnable()
        {
            var volume = Options.GetVolume(VolumeKey);
            
            // decibel volume -> exponential volume
            Slider.value = Mathf.Pow(10f, volume / 20f);
        }
        
        
        public void OnSliderChanged(float value)
        {
            // exponential volume -> decibel volume
            var volume = Mathf.Log10(value) * 20f;
            
            Options.SetVolume(VolumeKey, volume);
        }
    }
}
