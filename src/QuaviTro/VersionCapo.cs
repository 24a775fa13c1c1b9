using UnityEngine;
using System;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "Utilities/Version Capo")]
    public class VersionCapo : ScriptableObject
    {
        public VersionStatus VersionStatus { get; private set; }
        public string VersionDesc { get { if (!Initialized) Init(); return _VersionDesc; } }
        private string _VersionDesc;
        [SerializeField]
        private string Target;
        [SerializeField] private string LatestUrl = "https://itch.io/api/1/x/wharf/latest";
        private bool Initialized;
        private HttpClient HttpClient;

        void Init()
        {
            var buildInfo = Resources.Load<TextAsset>("buildinfo");
            if (buildInfo != null)
            {
                var lines = buildInfo.text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                _VersionDesc = lines[0];
                Debug.LogFormat("VersionDesc(from buildinfo):{0}", _VersionDesc);
            }
            else
            {
                Debug.LogWarning("No buildinfo resource available.");
                _VersionDesc = "";
            }
            Initialized = true;
        }

        private class ItchVersionInfo
        {
            public string latest;
        }

        public void CheckStatus(System.Action<VersionStatus> onStatusReceived, bool forceRefresh = false)
        {
            if (VersionStatus != VersionStatus.Unknown && !forceRefresh)
            {
                // already got it!
                onStatusReceived(VersionStatus);
                return;
            }
            if (HttpClient == null)
                HttpClient = HttpClient.Create();
            string itchChannel = "";
#if GROWTH_WEBGL
            itchChannel = "webgl";
#elif UNITY_STANDALONE_OSX
            itchChannel = "osx";
#elif UNITY_STANDALONE_WIN
            itchChannel = "windows";
#elif UNITY_STANDALONE_LINUX
            itchChannel = "linux";
#endif
            var requestUrl = string.Format("{2}?target=quavitro/{0}&channel_name={1}", Target, itchChannel, LatestUrl);
            HttpClient.Get(requestUrl, (request) =>
            {
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.Log(request.error);
                }
                else
                {
                    var jsonText = request.downloadHandler.text;
                    var obj = JsonUtility.FromJson<ItchVersionInfo>(jsonText);
                    Debug.LogFormat("Itch Latest:{0} VersionDesc:{3} URL:{1} Raw:{2}", obj.latest, requestUrl, jsonText, VersionDesc);
                    if (!string.IsNullOrEmpty(obj.latest))
                    {
                        VersionStatus = VersionDesc == obj.latest ? VersionStatus.Latest : VersionStatus.UpdateAvailable;
                    }
                }
                onStatusReceived(VersionStatus);
            });
        }
    }
}
