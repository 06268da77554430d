// Stand-in for the Unity engine's UnityEngine.Object: names, instantiation of prefabs, destruction at
// the end of the frame, DontDestroyOnLoad, FindObjectOfType over active objects, and Unity's rule
// that a destroyed object compares equal to null.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int _lastID;
        internal bool destroyed;
        readonly int _id = ++_lastID;
        string _name;

        /// <summary>Unique and growing: a newer object has a larger id.</summary>
        public int GetInstanceID()
        {
            return _id;
        }

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        static bool IsAlive(Object in_object)
        {
            return !ReferenceEquals(in_object, null) && !in_object.destroyed;
        }

        public static bool operator ==(Object in_a, Object in_b)
        {
            bool aliveA = IsAlive(in_a), aliveB = IsAlive(in_b);
            if (!aliveA || !aliveB)
            {
                return aliveA == aliveB;
            }
            return ReferenceEquals(in_a, in_b);
        }

        public static bool operator !=(Object in_a, Object in_b)
        {
            return !(in_a == in_b);
        }

        public static implicit operator bool(Object in_object)
        {
            return IsAlive(in_object);
        }

        public override bool Equals(object in_other)
        {
            return in_other is Object other ? this == other : in_other == null && !IsAlive(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // The type's short name is used, as in "Player (GameObject)", whereas Unity prints the
            // full name with its namespace, as in "Player (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object in_object)
        {
            if (IsAlive(in_object))
            {
                Engine.QueueDestroy(in_object);
            }
        }

        public static void DontDestroyOnLoad(Object in_object)
        {
            GameObject go = in_object as GameObject ?? (in_object as Component)?.gameObject;
            go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type in_type)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (in_type.IsAssignableFrom(typeof(GameObject)))
                {
                    return go;
                }
                Component found = go.GetComponent(in_type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static T Instantiate<T>(T in_original) where T : Object
        {
            return Instantiate(in_original, null, false);
        }

        public static T Instantiate<T>(T in_original, Transform in_parent) where T : Object
        {
            return Instantiate(in_original, in_parent, false);
        }

        /// <summary>
        /// Only prefabs from Resources can be instantiated: each call runs the prefab's builder
        /// again, so every copy is new.
        /// </summary>
        public static T Instantiate<T>(T in_original, Transform in_parent, bool in_worldPositionStays) where T : Object
        {
            if (!IsAlive(in_original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = in_original as GameObject ?? ((Component)(object)in_original).gameObject;
            if (source.prefabBuilder == null)
            {
                throw new NotSupportedException("Only prefabs loaded from Resources can be instantiated: " + source.name);
            }
            GameObject copy = Engine.Build(source.prefabBuilder);
            copy.name = source.name + "(Clone)";
            if (in_parent != null)
            {
                copy.transform.SetParent(in_parent, in_worldPositionStays);
            }
            Engine.Activate(copy);
            if (in_original is GameObject)
            {
                return (T)(object)copy;
            }
            return (T)(object)copy.GetComponent(in_original.GetType());
        }
    }
}
