// Stand-in for the Post Processing Stack v2 package (namespace UnityEngine.Rendering.PostProcessing):
// a volume whose blend weight the game sets. Nothing is rendered.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        // 0 leaves the view untouched; 1 applies the volume's profile fully.
        public float weight = 1f;
    }
}
