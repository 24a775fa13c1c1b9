using UnityEngine;

/// <summary>
/// Scrolls a water material's UV offset in response to movement passed to Offset, scaled by the
/// object's size and Speed.
/// </summary>
public class WaterFx : MonoBehaviour
{
    [SerializeField]
    private float Speed = 1;

    private const string UVOffsetName = "Vector2_9A1DA22D";
    private Vector4 UVOffset;
    private Material WaterMat;
    private int UVOffsetId;

    private void Start()
    {
        // Offset relies on WaterMat, so it must not be called before Start has run.
        WaterMat = gameObject.GetComponent<MeshRenderer>().material;
    }

    public void Offset(float x, float y)
    {
        // Dividing by the local scale turns the movement into UV units; e.g. x = 2, scale 4 and
        // Speed 1 moves the offset by -0.5, opposite to the motion.
        UVOffset.x -= (x / transform.localScale.x) * Speed;
        UVOffset.y -= (y / transform.localScale.y) * Speed;
        WaterMat.SetVector(UVOffsetName, UVOffset);
    }
}
