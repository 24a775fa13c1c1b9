using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the order of lifecycle messages by instantiating an enabled prefab and a disabled prefab,
/// then enabling a scene object and the new copy.
/// </summary>
public class LifeCycleMain : MonoBehaviour
{
    public LifeCycle scene_disabled;
    public LifeCycle pf_enabled;
    public LifeCycle pf_disabled;

    IEnumerator Start()
    {
        // Waiting one frame keeps the scene objects' initial lifecycle logs apart from those
        // caused below.
        yield return null;

        Debug.Log("Instantiating prefabs");
        Instantiate(pf_enabled);
        LifeCycle newDisabled = Instantiate(pf_disabled);

        Debug.Log("Enabling disabled");
        scene_disabled.gameObject.SetActive(true);
        newDisabled.gameObject.SetActive(true);
    }
}
