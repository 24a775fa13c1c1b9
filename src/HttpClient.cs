/*
 * Runs HTTP GET requests as coroutines on a persistent GameObject and passes each finished
 * UnityWebRequest to a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class HttpClient : MonoBehaviour
{
    public static HttpClient Create()
    {
        GameObject go = new GameObject("HttpClient");
        // DontDestroyOnLoad keeps the client, and so its running coroutines, alive across scene
        // loads.
        DontDestroyOnLoad(go);
        return go.AddComponent<HttpClient>();
    }

    public Coroutine Get(string url, System.Action<UnityWebRequest> onRequestReceived)
    {
        return StartCoroutine(DoGet(url, onRequestReceived));
    }

    IEnumerator DoGet(string url, System.Action<UnityWebRequest> onRequestReceived)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();
            // The callback runs inside the using block, so the request is disposed when the
            // callback returns and must not be kept for later use.
            onRequestReceived(request);
        }
    }
}
