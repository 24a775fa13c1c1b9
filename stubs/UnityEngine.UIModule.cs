// Stand-in for Unity's UnityEngine.UIModule: CanvasGroup, which holds the alpha, interactable and
// blocksRaycasts of a group of UI elements. Nothing is drawn; the values are kept for the
// scripts (and tests) to read back.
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
