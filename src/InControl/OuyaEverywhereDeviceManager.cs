/*
 * Device manager for four fixed controller slots. The constructor registers one device per slot,
 * and each Update compares every device's IsConnected with the last state seen. Newly connected
 * devices are attached to InputManager and disconnected ones are detached.
 */
using UnityEngine;

namespace InControl
{
	public class OuyaEverywhereDeviceManager : InputDeviceManager {
		bool[] deviceConnected = new bool[4];
	
		public OuyaEverywhereDeviceManager() {
			for (var i = 0; i < 4; ++i) {
				devices.Add(new OuyaEverywhereDevice(i));
			}
		}

		public override void Update(ulong updateTick, float deltaTime) {
			var device = null as OuyaEverywhereDevice;
			for (var i = 0; i < 4; ++i) {
				device = devices[i] as OuyaEverywhereDevice;
				if (device.IsConnected != deviceConnected[i]) {
					if (device.IsConnected) {
						device.BeforeAttach();
						InputManager.AttachDevice(device);
					} else {
						InputManager.DetachDevice(device);
					}
					deviceConnected[i] = device.IsConnected;
				}
			}
		}
		
		public static void Enable() {
			// Nothing to do.
		}
	}
}
