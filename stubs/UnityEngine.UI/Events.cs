// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): listeners kept in a list and called by Invoke, and the persistent
// listeners that a scene or prefab wires (with UnityEditor.Events.UnityEventTools, the editor's call for the inspector's wiring). Not the real library.
using System;
using System.Collections.Generic;
using System.Reflection;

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

        // Listeners wired in a scene or prefab: serialized, so an Instantiate copy keeps them (calling
        // the copy of a target copied with it). As in Unity they run before the runtime listeners,
        // RemoveAllListeners leaves them, and one whose target is destroyed is skipped.
        private List<PersistentCall> m_PersistentCalls;

        private List<PersistentCall> persistentCalls
        {
            get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); }
        }

        [Serializable]
        private class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public Type delegateType;
        }

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return persistentCalls[index].target;
        }

        public string GetPersistentMethodName(int index)
        {
            return persistentCalls[index].method.Name;
        }

        internal void AddPersistentCall(Delegate call)
        {
            persistentCalls.Add(new PersistentCall { target = (Object)call.Target, method = call.Method, delegateType = call.GetType() });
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
            var calls = new List<Delegate>();
            foreach (var call in persistentCalls)
            {
                if (call.target != null)
                    calls.Add(Delegate.CreateDelegate(call.delegateType, call.target, call.method));
            }
            calls.AddRange(listeners);
            return calls.ToArray();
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

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        /// <summary>Wires a listener as the inspector does: kept with the event, and in its Instantiate copies.</summary>
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall(call);
        }
    }
}
