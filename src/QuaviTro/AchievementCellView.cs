/*
 * List cell view holding inspector-assigned references for an achievement's name, ID, unlock flag
 * object, UnlockTS text and icon; no logic is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using QuaviTro.UI;

namespace QuaviTro
{
    public class AchievementCellView : CellView
    {
        [SerializeField]
        private TMP_Text Name;

        [SerializeField]
        private TMP_Text ID;

        [SerializeField]
        private GameObject UnlockFlag;

        [SerializeField]
        private TMP_Text UnlockTS;

        [SerializeField]
        private RawImage Icon;
    }
}
