// Stand-in for the Cinemachine package (namespace Cinemachine): a virtual camera holding its Follow
// and LookAt targets and its pipeline components, and the Perlin noise component whose gains the
// game sets. No camera is moved: the stand-in renders nothing.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        [SerializeField]
        private Transform m_Follow;
        [SerializeField]
        private Transform m_LookAt;

        public Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }

        public Transform LookAt
        {
            get { return m_LookAt; }
            set { m_LookAt = value; }
        }

        // The pipeline components live on the camera's own GameObject, so a clone keeps them.
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponent<T>();
        }

        // As the inspector's pipeline setup does: gives the camera a component of that kind (once).
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            T existing = GetComponent<T>();
            if (existing != null)
            {
                return existing;
            }
            return gameObject.AddComponent(typeof(T)) as T;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    // Camera shake noise: amplitude and frequency gains applied to the noise profile.
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
    }
}
