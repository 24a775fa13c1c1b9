// Stand-in for the InControl input package (namespace InControl): the InputManager with its
// attached devices and device managers updated each frame, InputDevice, OuyaEverywhereDevice
// (connection set by the host) and player action sets whose actions are bound to keyboard keys.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        private static readonly List<InputDevice> devices = new List<InputDevice>();
        private static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = new ReadOnlyCollection<InputDevice>(devices);
        private static readonly List<InputDeviceManager> managers = new List<InputDeviceManager>();

        // The attached devices, in attach order.
        public static ReadOnlyCollection<InputDevice> Devices
        {
            get { return readOnlyDevices; }
        }

        public static void AttachDevice(InputDevice inputDevice)
        {
            if (inputDevice == null || devices.Contains(inputDevice))
            {
                return;
            }
            devices.Add(inputDevice);
        }

        public static void DetachDevice(InputDevice inputDevice)
        {
            devices.Remove(inputDevice);
        }

        public static void AddDeviceManager(InputDeviceManager deviceManager)
        {
            if (deviceManager == null || managers.Contains(deviceManager))
            {
                return;
            }
            managers.Add(deviceManager);
        }

        public static T AddDeviceManager<T>() where T : InputDeviceManager, new()
        {
            var deviceManager = new T();
            AddDeviceManager(deviceManager);
            return deviceManager;
        }

        // Each frame, before Start and Update: every registered manager polls its devices.
        internal static void UpdateAll(ulong tick, float dt)
        {
            foreach (InputDeviceManager deviceManager in managers.ToArray())
            {
                deviceManager.Update(tick, dt);
            }
        }

        internal static void ResetAll()
        {
            devices.Clear();
            managers.Clear();
        }
    }

    // Finds devices of one kind and attaches or detaches them through the InputManager.
    public abstract class InputDeviceManager
    {
        protected List<InputDevice> devices = new List<InputDevice>();

        public abstract void Update(ulong updateTick, float deltaTime);

        // The host's view of the devices this manager looks after (to connect or disconnect them).
        internal IList<InputDevice> ManagedDevices
        {
            get { return devices; }
        }
    }

    public class InputDevice
    {
        public InputDevice(string name)
        {
            Name = name;
        }

        public string Name { get; protected set; }
    }

    // One of the fixed OUYA Everywhere controller slots; whether a controller is in it is set by the host.
    public class OuyaEverywhereDevice : InputDevice
    {
        private readonly int deviceIndex;

        public OuyaEverywhereDevice(int deviceIndex)
            : base("OUYA Controller")
        {
            this.deviceIndex = deviceIndex;
        }

        public bool IsConnected { get; set; }

        // Called by the manager just before attaching: the device takes the name of its slot.
        public void BeforeAttach()
        {
            Name = "OUYA Controller " + (deviceIndex + 1);
        }
    }

    public enum Key
    {
        None,
        Space,
        Escape
    }

    // A named group of player actions.
    public class PlayerActionSet
    {
        public PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction();
        }
    }

    // An action fed by the keys bound to it.
    public class PlayerAction
    {
        private readonly List<Key> bindings = new List<Key>();

        internal PlayerAction()
        {
        }

        public void AddDefaultBinding(Key key)
        {
            if (key != Key.None && !bindings.Contains(key))
            {
                bindings.Add(key);
            }
        }

        // True on the frame one of the bound keys went down.
        public bool WasPressed
        {
            get
            {
                foreach (Key key in bindings)
                {
                    if (Input.GetKeyDown(ToKeyCode(key)))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private static KeyCode ToKeyCode(Key key)
        {
            switch (key)
            {
                case Key.Space:
                    return KeyCode.Space;
                case Key.Escape:
                    return KeyCode.Escape;
                default:
                    return KeyCode.None;
            }
        }
    }
}
