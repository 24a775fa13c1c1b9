/*
 * Caches its RectTransform in Init; RT stays null until Init runs.
 */
using UnityEngine;

namespace QuaviTro.UI
{
    public class CellView : MonoBehaviour
    {
        public void Init()
        {
            RT = GetComponent<RectTransform>();
        }

        public RectTransform RT { get; private set; }
    }
}
