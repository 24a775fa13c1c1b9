/*
 * Adds tweened pop-in, press, rollover and rollout effects and click and rollover sounds to a UI
 * Button on the same object, with an option to animate during a zero time scale.
 */
using QuaviTro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonFx : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Tweener Tweener;

    [SerializeField]
    private UIAudioFx UIAudioFx;

    [SerializeField]
    private bool IgnoreTimeScale = false;

    private RectTransform RT;
    private Button Button;
    private float EnabledTs;

    void Awake()
    {
        RT = GetComponent<RectTransform>();
        Button = GetComponent<Button>();
        // Awake needs a Button component on this object, because it registers OnClick with that
        // button.
        Button.onClick.AddListener(OnClick);
    }

    void OnEnable()
    {
        // Real time is recorded so the quiet period still works when the time scale is zero.
        this.EnabledTs = Time.realtimeSinceStartup;

        Tweener.PopIn(RT).setIgnoreTimeScale(IgnoreTimeScale);
    }

    void OnClick()
    {
        UIAudioFx.PlayClick();

        Tweener.Press(RT).setIgnoreTimeScale(IgnoreTimeScale);
    }

    #region IPointerEnterHandler
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Rollover sound stays silent for QuitePeriod seconds after enabling; e.g. enabled at 10.0
        // with QuitePeriod 0.5, a hover at 10.3 animates without sound.
        if (Time.realtimeSinceStartup > EnabledTs + UIAudioFx.QuitePeriod)
        {
            UIAudioFx.PlayRollover();
        }

        Tweener.Rollover(RT).setIgnoreTimeScale(IgnoreTimeScale);
    }
    #endregion

    #region IPointerExitHandler
    public void OnPointerExit(PointerEventData eventData)
    {
        Tweener.Rollout(RT).setIgnoreTimeScale(IgnoreTimeScale);
    }
    #endregion
}
