// Stand-in for Unity's UnityEngine.EventSystems (uGUI package): the pointer handler interfaces
// and the PointerEventData a pointer event carries. There is no input module or raycaster here:
// the host acts as the EventSystem, fills a PointerEventData and calls the handlers itself.
using System.Text;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>
    /// The component that dispatches pointer events. Here it only identifies the event source;
    /// the host does the dispatching.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
    }

    /// <summary>
    /// What a raycast into the UI hit: the object, how far away and where.
    /// </summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public Vector3 worldPosition;
        public Vector2 screenPosition;

        public bool isValid
        {
            get { return gameObject != null; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Name: " + (isValid ? gameObject.name : "null"));
            sb.AppendLine("distance: " + distance);
            sb.AppendLine("worldPosition: " + worldPosition);
            sb.Append("screenPosition: " + screenPosition);
            return sb.ToString();
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        public EventSystem eventSystem { get; private set; }

        /// <summary>Current pointer position in screen pixels.</summary>
        public Vector2 position { get; set; }

        /// <summary>Screen position where the press that led to this event happened.</summary>
        public Vector2 pressPosition { get; set; }

        /// <summary>The object the pointer is over.</summary>
        public GameObject pointerEnter { get; set; }

        /// <summary>The object being dragged, if any.</summary>
        public GameObject pointerDrag { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }

        public RaycastResult pointerPressRaycast { get; set; }
    }
}
