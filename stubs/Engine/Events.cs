// Stand-in for UnityEngine.Events, written for this project: events with 0 to 3 arguments.
// A listener that is a method of an engine object counts as a persistent (inspector-wired) call:
// Instantiate points the clone's copy at the cloned object.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_calls = new List<Delegate>();

        protected void Add(Delegate call) { if (call != null) m_calls.Add(call); }
        /// <summary>
        /// Only the last matching listener is removed here; Unity's RemoveListener removes every
        /// runtime listener with the same target and method.
        /// </summary>
        protected void Remove(Delegate call) { int i = m_calls.LastIndexOf(call); if (i >= 0) m_calls.RemoveAt(i); }

        protected void Call(params object[] args)
        {
            foreach (Delegate d in m_calls.ToArray())
            {
                if (d.Target is Object o && !o) continue;
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        internal void CopyFrom(UnityEventBase other, Func<object, object> remap)
        {
            foreach (Delegate d in other.m_calls)
            {
                object target = d.Target is Object ? remap(d.Target) : d.Target;
                m_calls.Add(target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Call(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { Call(arg0, arg1); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { Call(arg0, arg1, arg2); }
    }
}
