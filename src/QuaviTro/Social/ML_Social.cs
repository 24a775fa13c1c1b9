/*
 * Platform interface exposing a name, plus a static holder whose SetPlatform replaces the single
 * stored instance.
 */
namespace QuaviTro.Social
{
    public interface ML_ISocialPlatform
    {
        string Name { get; }
    }

    public class ML_Social
    {
        private static ML_ISocialPlatform Platform;

        public static void SetPlatform(ML_ISocialPlatform platform)
        {
            Platform = platform;
        }
    }
}
