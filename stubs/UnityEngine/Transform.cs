// Part of the stand-in for the Unity engine: Transform and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent and child tree of transforms and works out world position, rotation and scale
    /// by walking up the parents. Each level applies its local scale, then its rotation, then its
    /// translation. SetParent reads the world pose before it rewires the child lists and moves the
    /// object into the parent's scene. It then writes the pose back so the object stays in place,
    /// and reports any change in active state to Engine.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Transform m_parent;
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        // A replacing transform (RectTransform) takes the place of the plain one.
        internal virtual void TakeOver(Transform old)
        {
            m_parent = old.m_parent;
            m_children.AddRange(old.m_children);
            foreach (Transform c in m_children)
            {
                c.m_parent = this;
            }
            if (m_parent != null)
            {
                m_parent.m_children[m_parent.m_children.IndexOf(old)] = this;
            }
            m_localPosition = old.m_localPosition;
            m_localRotation = old.m_localRotation;
            m_localScale = old.m_localScale;
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public Transform root => m_parent == null ? this : m_parent.root;

        public int childCount => m_children.Count;

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (m_parent == null ? p : m_parent.InverseTransformPoint(p)) - m_localPosition;
            v = Quaternion.Inverse(m_localRotation) * v;
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent)
            {
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = p;
            if (p != null)
            {
                p.m_children.Add(this);
                gameObject.MoveToScene(p.gameObject.m_scene);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Engine.ActiveChanged(gameObject, !wasActive);
            }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void Rotate(float x, float y, float z)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(x, y, z);
        }

        public Transform GetChild(int index) => m_children[index];

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_parent)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetSiblingIndex() => m_parent == null ? 0 : m_parent.m_children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Insert(Mathf.Clamp(index, 0, m_parent.m_children.Count), this);
            }
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_children).GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// Here anchoredPosition is just the x and y of localPosition. In Unity it is measured from
        /// the anchors' reference point, not from the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Here rect comes from sizeDelta alone and ignores anchorMin and anchorMax. In Unity,
        /// anchors that are spread apart add the parent's size times that spread to sizeDelta.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
