/*
 * Appends a readable dump of a PointerEventData to a StringBuilder, with each label wrapped in
 * rich-text bold tags.
 */
using System.Text;
using UnityEngine.EventSystems;

namespace QuaviTro
{
    public static class UEventUtils
    {
        public static void AppendEventData(StringBuilder sb, PointerEventData e)
        {
            sb.Append("<b>pointerEnter:</b>");
            // A missing object prints as the word null rather than throwing.
            sb.AppendLine(e.pointerEnter == null ? "null" : e.pointerEnter.name);
            
            sb.Append("<b>pointerDrag:</b>");
            sb.AppendLine(e.pointerDrag == null ? "null" : e.pointerDrag.name);
            
            sb.Append("<b>position:</b>");
            sb.AppendLine(e.position.ToString());
            
            sb.Append("<b>pressPosition:</b>");
            sb.AppendLine(e.pressPosition.ToString());
            
            // Raycast results go on the line after their label, unlike the fields above.
            sb.AppendLine("<b>pointerCurrentRaycast:</b>");
            sb.AppendLine(e.pointerCurrentRaycast.ToString());
            
            sb.AppendLine("<b>pointerPressRaycast:</b>");
            sb.AppendLine(e.pointerPressRaycast.ToString());
        }
    }
}
