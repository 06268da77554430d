// Stand-in for the Unity engine's GameObject: a named, activatable holder of components in the
// scene's hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        internal bool isAsset;
        internal Func<GameObject> prefabBuilder;
        internal readonly int order;
        bool _activeSelf = true;

        public GameObject(string in_name)
        {
            name = in_name;
            isAsset = Engine.buildingAsset > 0;
            order = Engine.Register(this);
            // Every new object gets a RectTransform as its first component, and the transform
            // getter depends on that. Unity gives an ordinary GameObject a plain Transform.
            AddComponent<RectTransform>();
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !_activeSelf)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool in_value)
        {
            if (_activeSelf == in_value || destroyed)
            {
                return;
            }
            if (!in_value)
            {
                bool wasActive = activeInHierarchy;
                if (wasActive)
                {
                    Engine.Deactivate(this);
                }
                _activeSelf = false;
            }
            else
            {
                _activeSelf = true;
                Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type in_type)
        {
            Component component = (Component)Activator.CreateInstance(in_type, true);
            component.gameObject = this;
            components.Add(component);
            Engine.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type in_type)
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && in_type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// This returns a lazy sequence that is filtered when it is enumerated, whereas Unity
        /// returns an array built at the time of the call.
        /// </summary>
        public IEnumerable<T> GetComponents<T>()
        {
            foreach (Component component in components.ToArray())
            {
                if (!component.destroyed && component is T match)
                {
                    yield return match;
                }
            }
        }

        /// <summary>
        /// Depth first, this object first; children whose own active flag is off are skipped.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// The first active object of that name.
        /// </summary>
        public static GameObject Find(string in_name)
        {
            // The name is matched whole. Unity reads a name that contains '/' as a path through
            // the hierarchy.
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name == in_name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
