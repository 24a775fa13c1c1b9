using QuaviTro;
using UnityEngine;

/// <summary>
/// While enabled, continuously ping-pongs a RectTransform in X and Y from its authored anchored
/// position, optionally ignoring the time scale.
/// </summary>
public class UIJiggle : MonoBehaviour
{
    [SerializeField]
    private float Distance = 10;
    [SerializeField]
    private float Scale = 1;
    [SerializeField]
    private float ScaleDelta = 0.2f;
    [SerializeField]
    private bool IgnoreTimeScale = false;


    RectTransform RT;
    Vector3 OrigPos;

    private void Awake()
    {
        RT = GetComponent<RectTransform>();
        // The starting position is captured once in Awake, so later enables always begin at the
        // authored spot and not where a cancelled tween left it.
        OrigPos = RT.anchoredPosition3D;
    }

    private void OnEnable()
    {
        // X and Y loop with different periods (0.4 s and 0.5 s), so the combined path only repeats
        // every 2 s.
        var moveXTween = LeanTween.moveX(RT, Distance, 0.4f)
            .setFrom(OrigPos.x)
            .setLoopPingPong();

        var moveYTween = LeanTween.moveY(RT, -Distance, 0.5f)
            .setFrom(OrigPos.y)
            .setLoopPingPong();

        if (IgnoreTimeScale)
        {
            moveXTween.setIgnoreTimeScale(IgnoreTimeScale);
            moveYTween.setIgnoreTimeScale(IgnoreTimeScale);
        }
    }

    private void OnDisable()
    {
        // Cancelling every tween on RT keeps each enable from adding loops on top of the previous
        // ones.
        LeanTween.cancel(RT);
    }
}
