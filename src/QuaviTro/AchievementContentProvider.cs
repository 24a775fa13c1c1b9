/*
 * Empty ListContentProvider subclass, so it inherits zero cells and no cell setup.
 */
using UnityEngine;
using QuaviTro.UI;

namespace QuaviTro
{
    public class AchievementContentProvider : ListContentProvider
    {
    }
}
