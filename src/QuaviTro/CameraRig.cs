/*
 * Scene component that holds two Cinemachine virtual cameras and a blackout post-process volume.
 * Start caches each camera's Perlin noise component before initialising the Capo asset, so the
 * shake calls coming from Capo find those components set.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.Rendering.PostProcessing;

namespace QuaviTro {
	public class CameraRig : MonoBehaviour {
		public CameraCapo Capo;
		public CinemachineVirtualCamera AvatarVCam;
		public CinemachineVirtualCamera ScreensVCam;
        public PostProcessVolume BlackoutVolume;
        
        CinemachineBasicMultiChannelPerlin AvatarScreenShakeCineComp;
		CinemachineBasicMultiChannelPerlin ScreensScreenShakeCineComp;

		private void Start() {
			AvatarScreenShakeCineComp = AvatarVCam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
			ScreensScreenShakeCineComp = ScreensVCam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
			Capo.Init (this);
		}

		public void SetVignetteIntisity(float amount)
		{
            BlackoutVolume.weight = amount;
        }

        public void SetShakeGain(float shakeGain) {
		       // Both cameras get the same gain, clamped to 0..1.
		       var norm = Mathf.Clamp01 (shakeGain);
		       AvatarScreenShakeCineComp.m_AmplitudeGain = norm;
		       ScreensScreenShakeCineComp.m_AmplitudeGain = norm;
		   }
    }
}
