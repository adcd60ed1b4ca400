// Stand-in for UnityEngine.XR's device list and feature values: devices the host connects, with values it sets.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR
{
    [Flags]
    public enum InputDeviceCharacteristics : uint
    {
        None = 0,
        HeadMounted = 1 << 0,
        Camera = 1 << 1,
        HeldInHand = 1 << 2,
        HandTracking = 1 << 3,
        EyeTracking = 1 << 4,
        TrackedDevice = 1 << 5,
        Controller = 1 << 6,
        TrackingReference = 1 << 7,
        Left = 1 << 8,
        Right = 1 << 9
    }

    public struct InputFeatureUsage<T>
    {
        public string name { get; }

        public InputFeatureUsage(string usageName)
        {
            name = usageName;
        }
    }

    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<float> trigger = new InputFeatureUsage<float>("Trigger");
        public static readonly InputFeatureUsage<float> grip = new InputFeatureUsage<float>("Grip");
    }

    public struct InputDevice
    {
        internal class Record
        {
            internal string name;
            internal InputDeviceCharacteristics characteristics;
            internal bool connected = true;
            internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        }

        internal Record m_Record;

        public bool isValid => m_Record != null && m_Record.connected;
        public string name => m_Record?.name;
        public InputDeviceCharacteristics characteristics => m_Record == null ? InputDeviceCharacteristics.None : m_Record.characteristics;

        public bool TryGetFeatureValue(InputFeatureUsage<float> usage, out float value)
        {
            value = 0f;
            return isValid && m_Record.floats.TryGetValue(usage.name, out value);
        }

        // Host entry point: the control behind this usage now reads value.
        public void SetFeatureValue(InputFeatureUsage<float> usage, float value)
        {
            if (m_Record != null)
                m_Record.floats[usage.name] = value;
        }
    }

    public static class InputDevices
    {
        static readonly List<InputDevice> s_Devices = new List<InputDevice>();

        static InputDevices()
        {
            Engine.OnReset += () =>
            {
                foreach (var device in s_Devices)
                    device.m_Record.connected = false;
                s_Devices.Clear();
            };
        }

        public static void GetDevicesWithCharacteristics(InputDeviceCharacteristics desiredCharacteristics, List<InputDevice> inputDevices)
        {
            inputDevices.Clear();
            foreach (var device in s_Devices)
            {
                if ((device.characteristics & desiredCharacteristics) == desiredCharacteristics)
                    inputDevices.Add(device);
            }
        }

        // Host entry points: a device appears or goes away (copies held by scripts become invalid).
        public static InputDevice Connect(string name, InputDeviceCharacteristics characteristics)
        {
            var device = new InputDevice { m_Record = new InputDevice.Record { name = name, characteristics = characteristics } };
            s_Devices.Add(device);
            return device;
        }

        public static void Disconnect(InputDevice device)
        {
            if (device.m_Record == null)
                return;
            device.m_Record.connected = false;
            s_Devices.Remove(device);
        }
    }

    public static class XRDevice
    {
        static readonly Dictionary<Camera, bool> s_TrackingDisabled = new Dictionary<Camera, bool>();

        static XRDevice()
        {
            Engine.OnReset += () => s_TrackingDisabled.Clear();
        }

        /// <summary>
        /// Only records the flag and leaves the camera's transform as it is, while Unity stops
        /// driving the camera from the headset's pose.
        /// </summary>
        public static void DisableAutoXRCameraTracking(Camera camera, bool disabled)
        {
            if (!ReferenceEquals(camera, null))
                s_TrackingDisabled[camera] = disabled;
        }

        // Read-back of what DisableAutoXRCameraTracking recorded for this camera.
        public static bool IsAutoXRCameraTrackingDisabled(Camera camera)
        {
            return camera != null && s_TrackingDisabled.TryGetValue(camera, out var disabled) && disabled;
        }
    }
}
