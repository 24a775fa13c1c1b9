/*
 * Fills a TMP dropdown with each resolution's ToString text and selects the current screen
 * resolution. When a selection is made, its text is parsed back into a ScrRes by ScrRes.From and
 * stored. The round trip therefore depends on From reading what ToString writes.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace QuaviTro
{
    public class ResolutionDropdownCtrl : MonoBehaviour
    {
        [SerializeField] private TMP_Dropdown Dropdown;
        [SerializeField] private OptionsCapo Options;
        
        
        private void OnEnable()
        {
            var options = new List<TMP_Dropdown.OptionData>();
            var resolutions = Options.Resolutions;
            var screenRes = Options.ScreenResolution;
            
            // Stays 0 when no entry equals the current resolution, so the first option is shown.
            // If several entries match, the last one wins.
            int curIdx = 0;
            for (int i = 0; i < resolutions.Count; i++)
            {
                if (resolutions[i] == screenRes)
                {
                    curIdx = i;
                }
                options.Add(new TMP_Dropdown.OptionData(resolutions[i].ToString()));
            }
            
            Dropdown.options = options;
            Dropdown.value = curIdx;
        }
        
        
        public void OnValueChanged(int value)
        {
            var res = OptionsCapo.ScrRes.From(Dropdown.options[value].text);
            Options.ScreenResolution = res;
        }
    }
}
