// Part of the stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal SceneData m_scene;

        public int layer;
        /// <summary>
        /// Any string can be stored here, whereas Unity throws when the assigned tag is not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_isAsset = Engine.s_buildingAsset;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!m_isAsset)
            {
                Engine.Register(this);
            }
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => m_transform;

        public GameObject gameObject => this;

        public bool activeSelf => m_activeSelf;

        // The active flags of this object and its parents, whatever scene it is in.
        internal bool ActiveChain => m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.ActiveChain);

        public bool activeInHierarchy => !m_isAsset && !m_destroyed && ActiveChain;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy)
            {
                Engine.ActiveChanged(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(m_transform))
                {
                    Transform t = (Transform)Activator.CreateInstance(type, true);
                    t.m_gameObject = this;
                    t.TakeOver(m_transform);
                    m_components[0] = t;
                    m_transform = t;
                }
                return m_transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.ActiveChain)
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                Collect(child.gameObject, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            // Parents are searched whether active or not, whereas Unity's default lookup returns
            // only components on active game objects.
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        // Unity: an absolute "/Root/child" path, a relative "a/b" path from any root, or a plain
        // name; only active objects are found.
        public static GameObject Find(string name)
        {
            string path = name.StartsWith("/") ? name.Substring(1) : name;
            string[] parts = path.Split('/');
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i])
                    {
                        match = false;
                        break;
                    }
                }
                if (match && (!name.StartsWith("/") || t.parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Behaviours get the message even when this game object is inactive, whereas Unity
            // sends no messages to inactive objects.
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    received |= Engine.CallMessage(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal void MoveToScene(SceneData scene)
        {
            m_scene = scene;
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.MoveToScene(scene);
            }
        }
    }
}
