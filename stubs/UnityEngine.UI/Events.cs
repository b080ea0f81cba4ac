// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): listeners kept in a list and called by Invoke. Not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added from code, in the order they were added. As in Unity, these runtime
        // listeners are not serialized, so an Instantiate copy starts without them.
        [NonSerialized]
        private List<Delegate> m_Listeners;

        private List<Delegate> listeners
        {
            get { return m_Listeners ?? (m_Listeners = new List<Delegate>()); }
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void AddDelegate(Delegate d)
        {
            if (d != null)
                listeners.Add(d);
        }

        protected void RemoveDelegate(Delegate d)
        {
            if (d == null)
                return;
            int i = listeners.LastIndexOf(d);
            if (i >= 0)
                listeners.RemoveAt(i);
        }

        // A copy, so a listener may add or remove listeners while the event runs.
        protected Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }

        public void Invoke()
        {
            foreach (var d in Snapshot())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var d in Snapshot())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
