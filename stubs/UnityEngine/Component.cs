// Part of the stand-in for the Unity engine: Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        /// <summary>
        /// A destroyed component still returns its game object here, whereas Unity throws a
        /// MissingReferenceException on such access.
        /// </summary>
        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject.transform;

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);

        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);

        public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    if (this is MonoBehaviour mb)
                    {
                        Engine.EnabledChanged(mb);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = Engine.Call(this, methodName, value);
            return r is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, c => c.m_methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, c => true);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
