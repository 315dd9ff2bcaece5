// Stand-in for Unity's Transform and RectTransform: parent and ordered children, local position, scale and
// rotation (Euler angles kept in [0, 360) as Unity does; rotations turn about z, the lock's axis).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_localPosition;
        [SerializeField] Vector3 m_localEulerAngles;
        [SerializeField] Vector3 m_localScale = Vector3.one;
        [System.NonSerialized] Transform m_parent;
        [System.NonSerialized] List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localEulerAngles; }
            set { m_localEulerAngles = new Vector3(Mathf.Repeat(value.x, 360f), Mathf.Repeat(value.y, 360f), Mathf.Repeat(value.z, 360f)); }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(m_localEulerAngles); }
            set { localEulerAngles = value.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0f, 0f, worldAngle()); }
        }

        internal float worldAngle()
        {
            return m_localEulerAngles.z + (m_parent != null ? m_parent.worldAngle() : 0f);
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_children).GetEnumerator();
        }

        /// <summary>
        /// Local position, rotation and scale stay as they were, where Unity's SetParent keeps the
        /// world position and adjusts the local values.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            else
            {
                Host.roots.Remove(gameObject);
            }
            m_parent = newParent;
            if (newParent != null)
            {
                newParent.m_children.Add(this);
            }
            else
            {
                Host.roots.Add(gameObject);
            }
            Host.awaken(gameObject);
        }

        internal void detach()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = (m_parent != null ? m_parent.InverseTransformPoint(position) : position) - m_localPosition;
            p = Quaternion.Euler(0f, 0f, -m_localEulerAngles.z) * p;
            return new Vector3(divide(p.x, m_localScale.x), divide(p.y, m_localScale.y), divide(p.z, m_localScale.z));
        }

        static float divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
