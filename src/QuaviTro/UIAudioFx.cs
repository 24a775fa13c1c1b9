using UnityEngine;

namespace QuaviTro
{
    /// <summary>
    /// Plays the click and rollover one-off sound prefabs for UI; the rollover sound is skipped
    /// when no prefab is set.
    /// </summary>
    [CreateAssetMenu(menuName = "Audio/UI Audio FX")]
    public class UIAudioFx : ScriptableObject
    {
        [SerializeField] OneOffSndFx ClickSndFxPrefab;
        [SerializeField] OneOffSndFx RolloverSndFxPrefab;

        public float QuitePeriod = 0.25f;

        public void PlayClick()
        {
            // Unlike the rollover, the click prefab is not checked for null before it is passed
            // on.
            OneOffSndFx.Play(ClickSndFxPrefab);
        }

        public void PlayRollover()
        {
            if (RolloverSndFxPrefab != null)
                OneOffSndFx.Play(RolloverSndFxPrefab);
        }
    }
}
