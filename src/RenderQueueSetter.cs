/*
 * At Start, assigns each listed material the render queue set for it in the inspector.
 */
using UnityEngine;

public class RenderQueueSetter : MonoBehaviour
{

    [System.Serializable]
    public class Entry
    {
        public int RenderQueue;
        public Material Material;
    }
    [SerializeField]
    Entry[] m_Entries;

    // Start is called before the first frame update
    void Start()
    {
        if(m_Entries != null)
        {
            for(int iE = 0; iE < m_Entries.Length; ++iE)
            {
                // The queue is set on the Material object itself, so every renderer that shares
                // that material draws in this queue.
                m_Entries[iE].Material.renderQueue = m_Entries[iE].RenderQueue;
            }
        }
    }
}
