/*
 * Shows update-notice elements only when a VersionCapo reports that an update is available, asking
 * it for the status again on show if needed.
 */
using QuaviTro;
using UnityEngine;

public class BuildStatusUI : UIView
{
    [SerializeField]
    private VersionCapo VersionCapo;
    [SerializeField]
    private UIView UpdateAvailableView;
    [SerializeField]
    private UIView GetUpdateView;

    [SerializeField]
    private bool RefreshOnShow = false;

    public override void Show()
    {
        base.Show();

        // Both notices start hidden on every show, so a stale notice from an earlier show never
        // lingers while the status is being checked.
        UpdateAvailableView.gameObject.SetActive(false);
        GetUpdateView.gameObject.SetActive(false);

        // The status is checked again when RefreshOnShow is set or the status is still Unknown;
        // otherwise the cached status decides at once.
        if (RefreshOnShow || VersionCapo.VersionStatus == VersionStatus.Unknown)
        {
            VersionCapo.CheckStatus(versionStatus =>
            {
                Debug.LogFormat("BuildStatusUI versionStatus:{0}", versionStatus);
                // The reply can arrive after this view has been hidden or disabled, so the
                // elements are shown only if it is still active.
                if (isActiveAndEnabled && versionStatus == VersionStatus.UpdateAvailable)
                {
                    ShowUpdateElements();
                }
            }, 
            RefreshOnShow);
        }
        else if (VersionCapo.VersionStatus == VersionStatus.UpdateAvailable)
        {
            ShowUpdateElements();
        }
    }

    public override float Hide()
    {
        // Hides both notices and reports the longer of their two hide durations, so callers wait
        // for the slower one.
        return Mathf.Max(UpdateAvailableView.Hide(), GetUpdateView.Hide());
    }

    private void ShowUpdateElements()
    {
        // Views that are already active are skipped so their show animation does not replay.
        if (!UpdateAvailableView.isActiveAndEnabled)
        {
            UpdateAvailableView.Show();
        }

        if (!GetUpdateView.isActiveAndEnabled)
        {
            GetUpdateView.Show();
        }
    }
}
