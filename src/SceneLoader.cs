/*
 * Loads the named scene at Start unless it is already loaded, additively by default so the current
 * scene stays loaded too.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    [SerializeField]
    private string SceneName = "Play";
    [SerializeField]
    private bool LoadAdditive = true;

    private void Start()
    {
        Scene s = SceneManager.GetSceneByName(SceneName);
        // A scene that is not loaded comes back invalid, and a scene still loading is not yet
        // isLoaded; either way the load is requested.
        if (!s.IsValid() || !s.isLoaded)
        {
            SceneManager.LoadScene(SceneName, LoadAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        }
    }
}
