// Stand-in for the Unity engine (not the engine itself): the place of an object in its tree and
// in the world or on screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, scale and z rotation relative to the parent, and the children in order.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Where the children's origin lies in this object's own space.
        /// </summary>
        internal virtual Vector3 ChildOrigin => Vector3.zero;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.ToWorld(parent.ChildOrigin + localPosition);
            set => localPosition = parent == null ? value : parent.FromWorld(value) - parent.ChildOrigin;
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = parent == null ? Vector3.one : parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        internal Vector3 ToWorld(Vector3 p)
        {
            Vector3 q = localPosition + Turn(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z), localEulerAngles.z);
            return parent == null ? q : parent.ToWorld(parent.ChildOrigin + q);
        }

        internal Vector3 FromWorld(Vector3 w)
        {
            Vector3 p = Turn((parent == null ? w : parent.FromWorld(w) - parent.ChildOrigin) - localPosition, -localEulerAngles.z);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        private static Vector3 Turn(Vector3 v, float degrees)
        {
            float r = degrees * MathF.PI / 180, c = MathF.Cos(r), s = MathF.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parent == null) Engine.Roots.Remove(gameObject);
            else parent.children.Remove(this);
            parent = newParent;
            if (parent == null) Engine.Roots.Add(gameObject);
            else parent.children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>
        /// Follows a path of child names joined by "/"; inactive children are found too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string name in path.Split('/'))
            {
                t = t.children.Find(c => c.name == name);
                if (t == null) return null;
            }
            return t;
        }
    }

    /// <summary>
    /// A UI object's place: its children are placed from the centre of its rect, which lies around
    /// its position as its pivot says.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        internal override Vector3 ChildOrigin => new Vector3((0.5f - pivot.x) * sizeDelta.x, (0.5f - pivot.y) * sizeDelta.y);

        /// <summary>
        /// Whether a screen point lies in the rect.
        /// </summary>
        internal bool Holds(Vector2 point)
        {
            Vector3 centre = ToWorld(ChildOrigin), scale = lossyScale;
            return Math.Abs(point.x - centre.x) <= sizeDelta.x * Math.Abs(scale.x) / 2
                && Math.Abs(point.y - centre.y) <= sizeDelta.y * Math.Abs(scale.y) / 2;
        }
    }
}
