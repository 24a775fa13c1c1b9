/*
 * Each time this object is enabled, it copies the version description from a VersionCapo into a
 * text label, so the label refreshes whenever the view reappears.
 */
using QuaviTro;
using TMPro;
using UnityEngine;

public class BuildInfoView : MonoBehaviour
{
    [SerializeField]
    private TMP_Text VersionLabel;
    [SerializeField]
    private VersionCapo VersionCapo;

    private void OnEnable()
    {
        VersionLabel.text = VersionCapo.VersionDesc;
    }
}
