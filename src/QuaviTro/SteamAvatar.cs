/*
 * Component holding a fallback texture and the RawImage it targets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuaviTro
{
    public class SteamAvatar : MonoBehaviour
    {
        [SerializeField]
        private Texture FallbackTexture;

        [SerializeField]
        private RawImage RawImage;
    }
}
