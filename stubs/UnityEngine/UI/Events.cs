// Stand-in for UnityEngine.Events (Unity engine): UnityEvent and UnityAction; a plain listener list.
// Listeners that a scene would hold are added with AddListener by whoever builds the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        protected void Remove(Delegate call)
        {
            listeners.Remove(call);
        }

        // A copy, so listeners may add or remove listeners while the event runs.
        protected Delegate[] Calls()
        {
            return listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
