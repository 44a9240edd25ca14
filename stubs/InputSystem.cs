// Plain stand-in for Unity's Input System package: action maps built in code with binding paths.
// Host.Press, Host.Release and Host.SetStick stand for the devices.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> maps = new List<InputActionMap>();

        public InputActionMap AddActionMap(string name)
        {
            InputActionMap map = new InputActionMap { asset = this };
            maps.Add(map);
            return map;
        }

        public void Enable()
        {
            maps.ForEach(m => m.Enable());
        }
    }

    public class InputActionMap
    {
        internal InputActionAsset asset;

        public bool enabled { get; private set; }

        public InputAction AddAction(string name, string binding = null)
        {
            InputAction action = new InputAction { name = name, path = binding, map = this };
            Host.actions.Add(action);
            return action;
        }

        public void Enable()
        {
            enabled = true;
        }

        public void Disable()
        {
            enabled = false;
        }
    }

    public class InputAction
    {
        internal InputActionMap map;
        internal string path;

        public string name { get; internal set; }

        public event System.Action<CallbackContext> started;
        public event System.Action<CallbackContext> canceled;

        internal bool enabled => map.enabled && map.asset;

        internal void Raise(bool pressed)
        {
            (pressed ? started : canceled)?.Invoke(new CallbackContext { action = this });
        }

        /// <summary>
        /// The control's current value while the action is enabled, default otherwise.
        /// </summary>
        public T ReadValue<T>() where T : struct
        {
            return enabled && Host.controls.TryGetValue(path, out object value) ? (T)value : default;
        }

        public struct CallbackContext
        {
            public InputAction action { get; internal set; }
        }
    }
}
