/*
 * Asset holding a URL string that Open hands to Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "Utilities/URL Ref")]
    public class UrlRef : ScriptableObject
    {
        public string Url;

        public void Open()
        {
            Application.OpenURL(Url);
        }
    }
}
