// Stand-in for the game engine (not the engine itself): Transform and RectTransform (the hierarchy and poses).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 m_pos;
        internal Quaternion m_rot = Quaternion.identity;
        internal Vector3 m_scale = Vector3.one;
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition { get => m_pos; set => m_pos = value; }
        public Quaternion localRotation { get => m_rot; set => m_rot = value.Normalized(); }
        public Vector3 localScale { get => m_scale; set => m_scale = value; }

        public Vector3 position
        {
            get => m_parent is null ? m_pos : m_parent.TransformPoint(m_pos);
            set => m_pos = m_parent is null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent is null ? m_rot : m_parent.rotation * m_rot;
            set => localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 lossyScale => m_parent is null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_rot * Vector3.Scale(m_scale, p) + m_pos;
            return m_parent is null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!(m_parent is null)) p = m_parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_rot) * (p - m_pos), m_scale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // Setting the parent keeps the world pose.
        public Transform parent { get => m_parent; set => SetParent(value); }
        public void SetParent(Transform p)
        {
            if (ReferenceEquals(p, m_parent)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            AttachRaw(p);
            position = pos;
            rotation = rot;
            m_scale = p is null ? scale : Div(scale, p.lossyScale);
            m_go.RefreshTree();
        }
        internal void AttachRaw(Transform p)
        {
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
        }

        public int childCount => m_children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here; Unity throws
        /// its own exception.
        /// </summary>
        public Transform GetChild(int index) => m_children[index];

        // A direct child by name ("a/b" walks down).
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.m_children) if (c.name == part) { found = c; break; }
                if (found is null) return null;
                t = found;
            }
            return t;
        }

        public void Rotate(Vector3 axis, float angle) => localRotation = m_rot * Quaternion.AngleAxis(angle, axis);
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = m_rot * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // Swaps this transform for another (AddComponent<RectTransform>), keeping pose and hierarchy.
        internal void ReplaceWith(Transform t)
        {
            t.m_go = m_go; t.m_pos = m_pos; t.m_rot = m_rot; t.m_scale = m_scale;
            t.m_parent = m_parent;
            if (!(m_parent is null)) m_parent.m_children[m_parent.m_children.IndexOf(this)] = t;
            t.m_children = m_children;
            foreach (Transform c in m_children) c.m_parent = t;
            m_go.components[0] = t;
            m_go.m_transform = t;
            destroyed = true;
        }
    }

    public class RectTransform : Transform { }
}
