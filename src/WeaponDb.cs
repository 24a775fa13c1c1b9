using QuaviTro;
using UnityEngine;

[System.Serializable]
public class WeaponRec
{
    public WeaponKind Kind;
    public Sprite Icon;
    public string Name;
}

/// <summary>
/// The icon and display name of each weapon kind.
/// </summary>
[CreateAssetMenu(menuName = "Weapons/Weapon Db")]
public class WeaponDb : ScriptableObject
{
    [SerializeField]
    private WeaponRec[] Recs;

    /// <summary>
    /// Returns the first record of that kind, or null when there is none.
    /// </summary>
    public WeaponRec GetRecFor(WeaponKind kind)
    {
        for (int i = 0; i < Recs.Length; i++)
        {
            if (Recs[i].Kind == kind)
            {
                return Recs[i];
            }
        }

        return null;
    }
}
