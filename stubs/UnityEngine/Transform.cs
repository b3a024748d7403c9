/*
 * Stand-in for Unity's Transform and RectTransform. Every object's transform is a RectTransform;
 * the pivot is the rect's centre, a world position is the parent's world position plus the
 * anchored position, and a screen point is a world point.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Quaternion m_LocalRotation = Quaternion.identity;

        public Transform parent => m_Parent;
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Host.RemoveRoot(gameObject);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
            }
            gameObject.AwakeTree();
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_Children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(System.Math.Max(0, System.Math.Min(index, m_Parent.m_Children.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue - 1);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public Vector3 position
        {
            // The world position here is the parent's world position plus the local position,
            // leaving out the parent's rotation and scale, both of which Unity's Transform
            // applies.
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition;
            set => m_LocalPosition = m_Parent == null ? value : value - m_Parent.position;
        }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public void Rotate(Vector3 eulers) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition { get => m_LocalPosition; set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        // Whether a screen point falls inside this rect: position at the centre, size scaled by
        // this object's and its parents' scale (scaled to nothing, it holds no point).
        internal bool Contains(Vector2 point)
        {
            Vector3 p = position;
            Vector2 size = m_SizeDelta;
            for (Transform t = this; t != null; t = t.m_Parent) size = new Vector2(size.x * t.m_LocalScale.x, size.y * t.m_LocalScale.y);
            return size.x != 0 && size.y != 0 && Mathf.Abs(point.x - p.x) <= Mathf.Abs(size.x) / 2 && Mathf.Abs(point.y - p.y) <= Mathf.Abs(size.y) / 2;
        }
    }
}
