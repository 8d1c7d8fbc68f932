// Part of the stand-in for the Unity engine: UnityEvent and UnityAction (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so a copy made by Instantiate starts without them.
        [NonSerialized]
        internal List<Delegate> m_calls = new List<Delegate>();

        internal List<Delegate> Calls => m_calls ?? (m_calls = new List<Delegate>());
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Calls.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
