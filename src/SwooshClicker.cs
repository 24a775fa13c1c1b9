using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Spawns a swoosh where a UI click meets the world plane z = 0, and each frame points the swoosh
/// material at Target. OnPointerClick casts a ray from the main camera through the click, creates a
/// Swoosh there, initializes it and activates it.
/// </summary>
public class SwooshClicker : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Swoosh SwooshPrefab;
    [SerializeField]
    private Transform Target;

    Material SharedMaterial;
    Camera UICamera;
    Plane ClickPlane;

    void Start()
    {
        UICamera = Camera.main;
        // The normal points along -z and the plane passes through the origin, so clicks are
        // projected onto the plane z = 0.
        ClickPlane = new Plane(Vector3.back, Vector3.zero);
        SharedMaterial = SwooshPrefab.GetComponent<Renderer>().sharedMaterial;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Ray screenRay = UICamera.ScreenPointToRay(eventData.position);
        Debug.DrawRay(screenRay.origin, screenRay.direction, Color.green, 3, false);
        float distance;
        // If the ray is parallel to the plane or points away from it, no swoosh is spawned, but
        // the click is still logged.
        if (ClickPlane.Raycast(screenRay, out distance))
        {
            Vector3 hitLocation = screenRay.origin + screenRay.direction * distance;
            Debug.DrawRay(hitLocation, Vector3.back, Color.red, 3, false);
            Swoosh newSwoosh = Instantiate(SwooshPrefab, hitLocation, Quaternion.identity);
            // Init runs before the object is activated so the swoosh is never drawn before it has
            // its divergence.
            newSwoosh.Init();
            newSwoosh.gameObject.SetActive(true);
        }
        Debug.LogFormat("Click pos={0} pressPos={1} screen=({2},{3})", eventData.position, eventData.pressPosition, Screen.width, Screen.height);
    }

    private void LateUpdate()
    {
        // The target is written to the shared material, so every swoosh using it follows the same
        // Target position each frame.
        SharedMaterial.SetVector("_TargetPos", Target.position);
    }
}
