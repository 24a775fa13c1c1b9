/*
 * Persists player options in PlayerPrefs and applies them to the engine: mixer volumes, screen
 * resolution and fullscreen, quality level and vsync. Most getters return the stored value when
 * its key exists and otherwise fall back to the engine's current state. Each setter writes
 * PlayerPrefs and applies the value at once. Init replays the stored or current settings, so it
 * needs MasterMixer assigned first. ScrRes carries a resolution as text for storage, and
 * Resolutions builds a cached, de-duplicated list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace QuaviTro
{
    [CreateAssetMenu(menuName = "Utilities/Options Capo")]
    public class OptionsCapo : ScriptableObject
    {
        /// <summary>
        /// Width and height pair; ToString and From round-trip through the "WxH" text stored under
        /// the resolution key.
        /// </summary>
        public struct ScrRes
        {
            public int Width;
            public int Height;

            public override string ToString()
            {
                return string.Format("{0}x{1}", Width, Height);
            }

            /// <summary>
            /// Splits on 'x': "1920x1080" gives 1920 by 1080, while null or text without exactly
            /// two parts gives 0 by 0. A non-numeric part makes int.Parse throw.
            /// </summary>
            public static ScrRes From(string str)
            {
                if (str != null)
                {
                    var strs = str.Split('x');
                    if (strs.Length == 2)
                        return new ScrRes { Width = int.Parse(strs[0]), Height = int.Parse(strs[1]) };
                }

                return new ScrRes();
            }

            public static bool operator ==(ScrRes a, ScrRes b)
            {
                return a.Width == b.Width && a.Height == b.Height;
            }

            public static bool operator !=(ScrRes a, ScrRes b)
            {
                return a.Width != b.Width || a.Height != b.Height;
            }

            public override bool Equals(object obj)
            {
                ScrRes other = (ScrRes)obj;
                return Width == other.Width && Height == other.Height;
            }

            public override int GetHashCode()
            {
                return 0;
            }
        }

        public enum VolumeKey
        {
            Music,
            SndFx
        }

        /// <summary>
        /// Each line feeds a getter back into its setter or engine call, so stored values are
        /// re-applied and unset ones take the engine's current state. After this the volume keys
        /// exist in PlayerPrefs, already clamped.
        /// </summary>
        public void Init()
        {
            SetVolume(VolumeKey.Music, MusicVolume);
            SetVolume(VolumeKey.SndFx, SndFxVolume);

            var res = ScreenResolution;
            Screen.SetResolution(res.Width, res.Height, FullScreen);

            QualitySettings.SetQualityLevel(Quality);
            QualitySettings.vSyncCount = VSync ? 1 : 0;
        }

        /// <summary>
        /// Indexed by (int)VolumeKey, so entries must follow the enum order. Each string is both
        /// the PlayerPrefs key and the name of an exposed MasterMixer parameter.
        /// </summary>
        private static string[] VolumeKeyStrs = new string[] {
            "MusicVolume",
            "SndFxVolume"
        };

        const string FullScreenKey = "FullScreen";
        const string ResolutionKey = "Resolution";
        const string QualityKey = "Quality";
        const string VSyncKey = "VSync";

        [SerializeField]
        AudioMixer MasterMixer;

        /// <summary>
        /// Stored as 1 or 0. With no stored key, the getter reports whether QualitySettings
        /// currently has vsync on.
        /// </summary>
        public bool VSync
        {
            get
            {
                if (PlayerPrefs.HasKey(VSyncKey))
                    return PlayerPrefs.GetInt(VSyncKey) != 0;
                return QualitySettings.vSyncCount != 0;
            }
            set
            {
                int i = value ? 1 : 0;
                PlayerPrefs.SetInt(VSyncKey, i);
                QualitySettings.vSyncCount = i;
            }
        }

        public bool FullScreen
        {
            get
            {
                // With no stored key this reports false, not the current screen mode.
                return PlayerPrefs.GetInt(FullScreenKey, 0) != 0;
            }

            set
            {
                PlayerPrefs.SetInt(FullScreenKey, value ? 1 : 0);

                // Re-applies the current resolution because Screen.SetResolution takes width,
                // height and fullscreen together.
                var res = ScreenResolution;
                Screen.SetResolution(res.Width, res.Height, value);
            }
        }

        public float MusicVolume
        {
            get
            {
                return GetVolume(VolumeKey.Music);
            }

            set
            {
                SetVolume(VolumeKey.Music, value);
            }
        }

        public float SndFxVolume
        {
            get
            {
                return GetVolume(VolumeKey.SndFx);
            }

            set
            {
                SetVolume(VolumeKey.SndFx, value);
            }
        }

        public void SetVolume(VolumeKey key, float value)
        {
            // Clamped into -80..0 before storing, so 5 becomes 0 and -100 becomes -80; PlayerPrefs
            // and the mixer receive the same value.
            var v = Mathf.Clamp(value, -80f, 0f);
            PlayerPrefs.SetFloat(VolumeKeyStrs[(int)key], v);
            MasterMixer.SetFloat(VolumeKeyStrs[(int)key], v);
        }

        public float GetVolume(VolumeKey key)
        {
            float value;
            if (PlayerPrefs.HasKey(VolumeKeyStrs[(int)key]))
            {
                value = PlayerPrefs.GetFloat(VolumeKeyStrs[(int)key]);
            }
            else
            {
                // With no stored value, reads the mixer parameter's current value instead.
                MasterMixer.GetFloat(VolumeKeyStrs[(int)key], out value);
            }

            return value;
        }

        public ScrRes ScreenResolution
        {
            get
            {
                if (!PlayerPrefs.HasKey(ResolutionKey))
                {
                    // With no stored resolution, takes the last entry of Screen.resolutions.
                    var curSR = Screen.resolutions[Screen.resolutions.Length - 1];
   
                    return new ScrRes { Width = curSR.width, Height = curSR.height };
                }

                // A malformed stored string yields 0 by 0 through ScrRes.From.
                return ScrRes.From(PlayerPrefs.GetString(ResolutionKey));
            }
            set
            {
                PlayerPrefs.SetString(ResolutionKey, value.ToString());
                // Applies the new size with the stored fullscreen flag.
                Screen.SetResolution(value.Width, value.Height, FullScreen);
            }
        }

        /// <summary>
        /// Built once on first access and then reused. Drops entries equal in width and height to
        /// the one just before, so 1920x1080, 1920x1080, 2560x1440 gives two items; only adjacent
        /// duplicates are removed.
        /// </summary>
        public List<ScrRes> Resolutions
        {
            get
            {
                if (_Resolutions == null)
                {
                    _Resolutions = new List<ScrRes>();
                    var resolutions = Screen.resolutions;
                    _Resolutions.Add(new ScrRes { Width = resolutions[0].width, Height = resolutions[0].height });
                    for (var i = 1; i < resolutions.Length; i++)
                    {
                        var scrRes = new ScrRes { Width = resolutions[i].width, Height = resolutions[i].height };
                        if (scrRes != _Resolutions[_Resolutions.Count - 1])
                        {
                            _Resolutions.Add(scrRes);
                        }
                    }
                }

                return _Resolutions;
            }
        }
        private List<ScrRes> _Resolutions;

        public int Quality
        {
            get
            {
                if (PlayerPrefs.HasKey(QualityKey))
                {
                    return PlayerPrefs.GetInt(QualityKey);
                }
                return QualitySettings.GetQualityLevel();
            }
            set
            {
                // Clamped to valid indices: with 6 quality levels, 9 becomes 5 and -1 becomes 0.
                // The getter returns a stored value unclamped.
                int v = Mathf.Clamp(value, 0, QualityCount - 1);
                PlayerPrefs.SetInt(QualityKey, v);
                QualitySettings.SetQualityLevel(v);
            }
        }

        public int QualityCount
        {
            get
            {
                return QualitySettings.names.Length;
            }
        }
    }
}
