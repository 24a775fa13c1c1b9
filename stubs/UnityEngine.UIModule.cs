// Stand-in for Unity's UnityEngine.UIModule: CanvasGroup, which holds the alpha of a group of UI
// elements. Nothing is drawn; the value is kept for the scripts (and tests) to read back.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }
    }
}
