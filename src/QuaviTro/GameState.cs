using UnityEngine;

namespace QuaviTro
{
    /// <summary>
    /// Holds a run-time Playing flag that StartGame sets and EndGame clears; the flag is not
    /// serialized into the asset.
    /// </summary>
    [CreateAssetMenu(menuName = "QuaviTro/Game")]
    public class GameState : ScriptableObject
    {
        [System.NonSerialized]
        public bool Playing;
        public virtual void StartGame() { Playing = true; }
        public virtual void EndGame() { Playing = false; }
    }
}
