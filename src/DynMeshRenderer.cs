/*
 * Makes sure the object has a MeshFilter and gives it a fresh empty Mesh that other code can fill
 * in at runtime.
 */
using UnityEngine;

public class DynMeshRenderer : MonoBehaviour
{
    /// <summary>
    /// NonSerialized keeps these runtime references out of saved scene data.
    /// </summary>
    [System.NonSerialized]
    public MeshFilter Filter;

    [System.NonSerialized]
    public Mesh Mesh;

    void Awake()
    {
        Filter = GetComponent<MeshFilter>();
        if (Filter == null)
        {
            Filter = gameObject.AddComponent<MeshFilter>();
        }

        Mesh = new Mesh();
        // Because the mesh is assigned as sharedMesh, later edits to Mesh show on screen directly
        // without being assigned again.
        Filter.sharedMesh = Mesh;
    }
}
