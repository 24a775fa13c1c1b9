/*
 * Camera controller asset that CameraRig passes itself to through Init, which must run before
 * other members are used. Setting AvatarTrans aims the avatar virtual camera at the avatar and
 * enables it. Clearing it moves the default target, which the screens camera follows, to the
 * avatar's last pose and disables the avatar camera. Bump and Tick drive screen shake, which
 * decays by one unit per second.
 */
using UnityEngine;
using QuaviTro;

namespace QuaviTro {
	[CreateAssetMenu()]
	public class CameraCapo : ScriptableObject {
		Transform _AvatarTrans;
		public Transform AvatarTrans {
			get {
				return _AvatarTrans;
			}
			set {
				if (value != null) {
					Rig.AvatarVCam.Follow = value.transform;
					Rig.AvatarVCam.LookAt = value.transform;
					Rig.AvatarVCam.gameObject.SetActive (true);
				} else {
					if (_AvatarTrans != null && DefaultTarget != null) {
						DefaultTarget.transform.SetPositionAndRotation (_AvatarTrans.transform.position, 
							_AvatarTrans.transform.rotation);
					}
					if (Rig.AvatarVCam)
						Rig.AvatarVCam.gameObject.SetActive (false);
				}
				_AvatarTrans = value;
			}
		}

		public Transform LookTarget { get {return _AvatarTrans != null? _AvatarTrans : DefaultTarget.transform;}}

		private CameraRig Rig;
		GameObject DefaultTarget;
		private float BumpAmount;

		public void Init(CameraRig rig)
		{
			Rig = rig;
			DefaultTarget = new GameObject ("CameramanDefaultTarget");
			Rig.ScreensVCam.Follow = DefaultTarget.transform;
			Rig.ScreensVCam.LookAt = DefaultTarget.transform;
		}

		public void SetBlackout(float amount)
		{
			Rig.SetVignetteIntisity (amount);
		}

		public void Bump(float shake)
		{
			// Keeps the stronger of the pending shake and the new shake, clamped to 0..1; a
			// pending 0.6 followed by a bump of 0.3 stays at 0.6.
			BumpAmount = Mathf.Max (BumpAmount, Mathf.Clamp01 (shake));
		}

		public void Tick()
		{
			BumpAmount = Mathf.Clamp01 (BumpAmount - Time.deltaTime);
			Rig.SetShakeGain (BumpAmount);
		}


	}
}
