// Stand-in for Unity's Input System: actions the host performs and cancels, action references and device-change notices.
using System;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            internal InputAction m_Action;

            public InputAction action => m_Action;

            public T ReadValue<T>() where T : struct
            {
                return m_Action == null ? default : m_Action.ReadValue<T>();
            }
        }

        object m_Value;

        public string name { get; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name = null)
        {
            this.name = name;
        }

        public void Enable()
        {
            enabled = true;
        }

        /// <summary>
        /// This clears the value but never raises canceled, whereas the Input System cancels an
        /// action that is in progress when it is disabled.
        /// </summary>
        public void Disable()
        {
            enabled = false;
            m_Value = null;
        }

        public T ReadValue<T>() where T : struct
        {
            // A value of another type gives default here, where the Input System throws an
            // exception.
            return m_Value is T value ? value : default;
        }

        // Host entry point: the bound control was actuated with this value.
        public void Perform(object value)
        {
            if (!enabled)
                return;
            m_Value = value;
            performed?.Invoke(new CallbackContext { m_Action = this });
        }

        // Host entry point: the bound control was released.
        public void Cancel()
        {
            if (!enabled)
                return;
            m_Value = null;
            canceled?.Invoke(new CallbackContext { m_Action = this });
        }
    }

    public struct InputActionProperty
    {
        readonly InputAction m_Action;

        public InputActionProperty(InputAction action)
        {
            m_Action = action;
        }

        public InputAction action => m_Action;
    }

    public class InputActionReference : ScriptableObject
    {
        InputAction m_Action;

        public InputAction action => m_Action;

        public static InputActionReference Create(InputAction action)
        {
            var reference = ScriptableObject.CreateInstance<InputActionReference>();
            reference.m_Action = action;
            return reference;
        }
    }

    public class InputDevice
    {
        public string name { get; }

        public InputDevice(string name = null)
        {
            this.name = name;
        }
    }

    public enum InputDeviceChange
    {
        Added,
        Removed,
        Disconnected,
        Reconnected,
        Enabled,
        Disabled
    }

    public static class InputSystem
    {
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        static InputSystem()
        {
            Engine.OnReset += () => onDeviceChange = null;
        }

        // Host entry point: a device was added, lost, regained...
        public static void RaiseDeviceChange(InputDevice device, InputDeviceChange change)
        {
            onDeviceChange?.Invoke(device, change);
        }
    }
}
