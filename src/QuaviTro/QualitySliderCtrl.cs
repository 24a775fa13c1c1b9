/*
 * Binds a Slider to the quality option. On enable the slider runs from 0 to QualityCount − 1; on
 * change it writes back the truncated integer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuaviTro
{
    public class QualitySliderCtrl : MonoBehaviour
    {
        [SerializeField] private OptionsCapo Options;
        [SerializeField] private Slider Slider;
        
        
        private void OnEnable()
        {
            Slider.minValue = 0;
            // For example, 6 quality levels give a 0..5 range.
            Slider.maxValue = Options.QualityCount - 1;
            Slider.value = Options.Quality;
        }
        
        
        public void OnSliderChanged(float value)
        {
            Options.Quality = (int)value;
        }
    }
}
