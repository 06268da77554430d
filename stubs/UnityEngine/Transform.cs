// Stand-in for the Unity engine's Transform and RectTransform: the hierarchy (parent, children in
// sibling order), local position and scale, and the UI rectangle. anchoredPosition is
// localPosition's x and y; rect comes from sizeDelta, centred on the pivot.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public void SetParent(Transform in_parent, bool in_worldPositionStays)
        {
            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            _parent = in_parent;
            if (_parent != null)
            {
                _parent.children.Add(this);
            }
        }

        public void SetSiblingIndex(int in_index)
        {
            if (_parent == null)
            {
                return;
            }
            _parent.children.Remove(this);
            _parent.children.Insert(Mathf.Clamp(in_index, 0, _parent.children.Count), this);
        }

        /// <summary>
        /// Enumerates a copy, so children can be destroyed or moved while iterating.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); }
        }
    }
}
