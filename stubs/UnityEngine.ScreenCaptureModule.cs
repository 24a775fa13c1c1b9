// Stand-in for Unity's UnityEngine.ScreenCaptureModule: ScreenCapture. Nothing is rendered, so no
// file is written; each request is recorded for the host and tests to read back.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        /// <summary>File name of the last requested screenshot (null before any request).</summary>
        internal static string LastFile { get; private set; }

        /// <summary>Resolution factor of the last request.</summary>
        internal static int LastSuperSize { get; private set; }

        /// <summary>Requests made since the last reset.</summary>
        internal static int Count { get; private set; }

        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            LastFile = filename;
            LastSuperSize = superSize;
            Count++;
        }

        internal static void ResetAll()
        {
            LastFile = null;
            LastSuperSize = 0;
            Count = 0;
        }
    }
}
