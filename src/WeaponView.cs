using QuaviTro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a weapon's icon and name looked up in a WeaponDb, with an optional bounce tween to draw
/// attention.
/// </summary>
public class WeaponView : MonoBehaviour
{
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private TMP_Text Name;
    [SerializeField]
    private Tweener Tweener;
    [SerializeField]
    private WeaponDb WeaponDb;

    private RectTransform RT;

    private void Awake()
    {
        RT = GetComponent<RectTransform>();
    }

    public void ShowWeapon(WeaponKind kind, bool juiceIt = true)
    {
        // The record for the given kind supplies both the sprite and the display name.
        var weaponRec = WeaponDb.GetRecFor(kind);
        Icon.sprite = weaponRec.Icon;
        Name.text = weaponRec.Name;
        // Pass juiceIt as false to update the view silently, for example when setting the first
        // weapon at startup.
        if (juiceIt)
        {
            Tweener.Bounce(RT);
        }
    }
}
