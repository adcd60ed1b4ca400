// Stand-in for UnityEngine.Events: UnityEvents with runtime listeners, cloned per instance by Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() => listeners.Clear();

        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            // Unity's Instantiate copies only persistent listeners, not ones added with
            // AddListener; here every listener is kept, rebound to the clone when its target was
            // cloned.
            copy.listeners = listeners.Select(d => d.Target is Object o && map.TryGetValue(o, out var target)
                ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList()) call(arg0);
        }
    }
}
