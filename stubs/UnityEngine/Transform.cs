// Stand-in for the Unity engine: Transform, the object hierarchy with local and world pose kept consistent.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        internal Transform() { }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            // A zero quaternion (new Quaternion()) stands for no rotation.
            set { m_localRotation = value.x == 0 && value.y == 0 && value.z == 0 && value.w == 0 ? Quaternion.identity : value; }
        }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                if (m_parent is not null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value is not null) value.m_children.Add(this);
                position = pos;
                rotation = rot;
            }
        }

        internal Transform root { get { return m_parent is null ? this : m_parent.root; } }
        internal int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        /// <summary>
        /// The stub matches only a direct child's exact name. Unity's Find also takes a
        /// slash-separated path such as "Arm/Hand" to reach deeper children.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (Transform child in m_children)
                if (child.name == name) return child;
            return null;
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(m_children).GetEnumerator(); }

        public Vector3 position
        {
            get { return m_parent is null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent is null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return m_parent is null ? local : m_parent.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(localRotation) * ((m_parent is null ? p : m_parent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
        public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position, Vector3.up); }
    }
}
