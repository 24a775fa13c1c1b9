/*
 * Shows or hides the system cursor when this component is enabled or disabled, with the action for
 * each event set separately.
 */
using UnityEngine;

public class SetCursor : MonoBehaviour
{
    public enum CursorAction
    {
        DoNothing, Show, Hide
    }

    public CursorAction OnEnableAction;
    public CursorAction OnDisableAction;

    private void OnEnable()
    {
        // DoNothing matches neither check, so the cursor's current visibility is kept.
        if (OnEnableAction == CursorAction.Show)
        {
            Cursor.visible = true;
        }
        if (OnEnableAction == CursorAction.Hide)
        {
            Cursor.visible = false;
        }
    }

    private void OnDisable()
    {
        if (OnDisableAction == CursorAction.Show)
        {
            Cursor.visible = true;
        }
        if (OnDisableAction == CursorAction.Hide)
        {
            Cursor.visible = false;
        }
    }
}
