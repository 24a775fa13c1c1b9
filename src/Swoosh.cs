using UnityEngine;

/// <summary>
/// Gives each swoosh renderer its own random screen divergence through a material property block,
/// without changing the shared material.
/// </summary>
public class Swoosh : MonoBehaviour
{
    [SerializeField]
    private float ScreenDivergence;

    /// <summary>
    /// Caching the property ID avoids a string lookup on every Init.
    /// </summary>
    static int DivergenceID = Shader.PropertyToID("_Divergence");

    Renderer Renderer;

    void Awake()
    {
        Renderer = GetComponent<Renderer>();
    }

    public void Init()
    {
        // Init can run on a fresh instance whose Awake has not run yet, so the renderer is fetched
        // here if it is still missing.
        if(Renderer == null)
        {
            Renderer = GetComponent<Renderer>();
        }
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();

        // Each component is drawn from [-ScreenDivergence, ScreenDivergence]; e.g. 0.5 gives
        // values such as (0.2, -0.4), and 0 always gives (0, 0).
        mpb.SetVector(DivergenceID, new Vector2(Random.Range(-ScreenDivergence, ScreenDivergence), Random.Range(-ScreenDivergence, ScreenDivergence)));
        Renderer.SetPropertyBlock(mpb);
    }
}
