// Stand-in for the Unity engine's player loop. Not part of Unity's API: the start program (player/)
// calls Step() once per frame. It keeps the live objects, runs each component's lifecycle methods
// as Unity does (found by name, private ones of base classes too, the most derived one winning),
// loads scenes at the start of the next frame, runs coroutines and tweens, and destroys objects at
// the end of the frame. An exception in any callback is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every Step adds exactly this amount to Time.time, so game time runs at a fixed 30 frames
        /// per second whatever the real clock does. In Unity, a frame's length follows real time.
        /// </summary>
        public const float FRAME_SECONDS = 1f / 30f;

        internal static int buildingAsset;
        static int _nextOrder;
        static readonly List<GameObject> OBJECTS = new List<GameObject>();
        static readonly List<Object> DESTROY_QUEUE = new List<Object>();
        static readonly List<Coroutine> COROUTINES = new List<Coroutine>();
        static readonly Dictionary<string, Func<GameObject>> SCENES = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<(Type, string), MethodInfo> METHODS = new Dictionary<(Type, string), MethodInfo>();
        static int _suspended;
        static string _pendingScene;

        /// <summary>Set by the player's Main or a test: called for each Debug line.</summary>
        public static Action<string> log = Console.WriteLine;

        /// <summary>Registers a scene builder: it makes the scene's objects.</summary>
        public static void RegisterScene(string in_name, Func<GameObject> in_builder)
        {
            SCENES[in_name] = in_builder;
        }

        internal static void RequestScene(string in_name)
        {
            if (!SCENES.ContainsKey(in_name))
            {
                Debug.LogError("Scene '" + in_name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            _pendingScene = in_name;
        }

        internal static int Register(GameObject in_object)
        {
            if (!in_object.isAsset)
            {
                OBJECTS.Add(in_object);
            }
            return _nextOrder++;
        }

        internal static GameObject[] LiveObjects()
        {
            return OBJECTS.ToArray();
        }

        /// <summary>The roots of the hierarchy, oldest first.</summary>
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in OBJECTS)
            {
                if (go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        /// <summary>Runs a builder without lifecycle calls; the caller activates the result.</summary>
        internal static GameObject Build(Func<GameObject> in_builder)
        {
            _suspended++;
            try
            {
                return in_builder();
            }
            finally
            {
                _suspended--;
            }
        }

        internal static GameObject BuildAsset(Func<GameObject> in_builder)
        {
            buildingAsset++;
            try
            {
                GameObject asset = Build(in_builder);
                asset.prefabBuilder = in_builder;
                return asset;
            }
            finally
            {
                buildingAsset--;
            }
        }

        static MethodInfo Find(Type in_type, string in_method)
        {
            if (METHODS.TryGetValue((in_type, in_method), out MethodInfo found))
            {
                return found;
            }
            for (Type type = in_type; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                found = type.GetMethod(in_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            METHODS[(in_type, in_method)] = found;
            return found;
        }

        static void Call(Component in_component, string in_method)
        {
            MethodInfo method = Find(in_component.GetType(), in_method);
            if (method == null)
            {
                return;
            }
            Guard(() => method.Invoke(in_component, null));
        }

        /// <summary>Runs a callback, logging an exception instead of letting it end the frame.</summary>
        public static void Guard(Action in_action)
        {
            try
            {
                in_action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        static void Wake(Component in_component)
        {
            if (in_component.destroyed || !in_component.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!in_component.awoken)
            {
                in_component.awoken = true;
                Call(in_component, "Awake");
            }
            if (in_component is Behaviour behaviour && behaviour.enabled && !behaviour.enableCalled
                && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enableCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        static void Sleep(Component in_component)
        {
            if (in_component.enableCalled)
            {
                in_component.enableCalled = false;
                Call(in_component, "OnDisable");
            }
        }

        static void Walk(GameObject in_root, Action<GameObject> in_visit)
        {
            in_visit(in_root);
            foreach (Transform child in in_root.transform)
            {
                Walk(child.gameObject, in_visit);
            }
        }

        /// <summary>Awake and OnEnable for what has just become active under this object.</summary>
        internal static void Activate(GameObject in_root)
        {
            if (_suspended > 0)
            {
                return;
            }
            Walk(in_root, go =>
            {
                foreach (Component component in go.components.ToArray())
                {
                    Wake(component);
                }
            });
        }

        internal static void Deactivate(GameObject in_root)
        {
            Walk(in_root, go =>
            {
                foreach (Component component in go.components.ToArray())
                {
                    Sleep(component);
                }
            });
        }

        internal static void ComponentAdded(Component in_component)
        {
            if (_suspended == 0)
            {
                Wake(in_component);
            }
        }

        internal static void EnabledChanged(Behaviour in_behaviour)
        {
            if (!in_behaviour.enabled)
            {
                Sleep(in_behaviour);
            }
            else if (_suspended == 0 && in_behaviour.awoken)
            {
                Wake(in_behaviour);
            }
        }

        internal static void QueueDestroy(Object in_object)
        {
            if (!DESTROY_QUEUE.Contains(in_object))
            {
                DESTROY_QUEUE.Add(in_object);
            }
        }

        static void DestroyNow(Object in_object)
        {
            if (in_object.destroyed)
            {
                return;
            }
            if (in_object is GameObject go)
            {
                Walk(go, each =>
                {
                    foreach (Component component in each.components.ToArray())
                    {
                        DestroyComponent(component);
                    }
                });
                Walk(go, each =>
                {
                    each.destroyed = true;
                    OBJECTS.Remove(each);
                });
                go.transform.SetParent(null, false);
            }
            else if (in_object is Component component && !(component is Transform))
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
        }

        static void DestroyComponent(Component in_component)
        {
            if (in_component.destroyed)
            {
                return;
            }
            Sleep(in_component);
            if (in_component.awoken)
            {
                Call(in_component, "OnDestroy");
            }
            in_component.destroyed = true;
        }

        /// <summary>
        /// No check is made that the owner or its GameObject is active, and the routine runs at
        /// once up to its first yield. Unity logs an error instead and does not start a coroutine
        /// on an inactive GameObject.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour in_owner, IEnumerator in_routine)
        {
            Coroutine coroutine = new Coroutine { owner = in_owner };
            coroutine.stack.Push(in_routine);
            COROUTINES.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        static void Resume(Coroutine in_coroutine)
        {
            Guard(() =>
            {
                while (in_coroutine.stack.Count > 0)
                {
                    IEnumerator top = in_coroutine.stack.Peek();
                    if (!top.MoveNext())
                    {
                        in_coroutine.stack.Pop();
                        continue;
                    }
                    object current = top.Current;
                    if (current is IEnumerator nested)
                    {
                        in_coroutine.stack.Push(nested);
                        continue;
                    }
                    // Every value other than WaitForSeconds and WWW, such as null,
                    // WaitForEndOfFrame or a Coroutine, resumes in the next frame's RunCoroutines,
                    // after Update. Unity resumes WaitForEndOfFrame at the end of the same frame,
                    // and for a yielded Coroutine it waits until that coroutine finishes.
                    in_coroutine.resumeAt = current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
                    in_coroutine.waitingFor = current as WWW;
                    return;
                }
            });
            if (in_coroutine.stack.Count == 0)
            {
                in_coroutine.done = true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in COROUTINES.ToArray())
            {
                if (coroutine.done || !coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    COROUTINES.Remove(coroutine);
                    continue;
                }
                if (Time.time >= coroutine.resumeAt && (coroutine.waitingFor == null || coroutine.waitingFor.isDone))
                {
                    Resume(coroutine);
                }
            }
        }

        static void LoadPendingScene()
        {
            string scene = _pendingScene;
            _pendingScene = null;
            foreach (GameObject root in Roots())
            {
                if (!root.persistent)
                {
                    DestroyNow(root);
                }
            }
            SceneManager.active = new Scene(scene);
            int firstNew = _nextOrder;
            Guard(() => Build(SCENES[scene]));
            foreach (GameObject root in Roots())
            {
                if (root.order >= firstNew)
                {
                    Activate(root);
                }
            }
        }

        static IEnumerable<Behaviour> Running()
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components.ToArray())
                {
                    if (component is Behaviour behaviour && behaviour.enabled && !behaviour.destroyed && behaviour.awoken)
                    {
                        yield return behaviour;
                    }
                }
            }
        }

        /// <summary>One frame of 1/30 s: scene load, Start, Update, coroutines, tweens, OnGUI, destroys.</summary>
        public static void Step()
        {
            Time.time += FRAME_SECONDS;
            if (_pendingScene != null)
            {
                LoadPendingScene();
            }
            foreach (Behaviour behaviour in Running())
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (Behaviour behaviour in Running())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Call(behaviour, "Update");
                }
            }
            RunCoroutines();
            LeanTween.Step();
            GUI.labels.Clear();
            // OnGUI runs once per frame here, after GUI.labels is cleared. Unity calls OnGUI at
            // least twice per frame, once for each GUI event such as layout and repaint.
            foreach (Behaviour behaviour in Running())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Call(behaviour, "OnGUI");
                }
            }
            while (DESTROY_QUEUE.Count > 0)
            {
                Object next = DESTROY_QUEUE[0];
                DESTROY_QUEUE.RemoveAt(0);
                DestroyNow(next);
            }
            Input.EndFrame();
        }
    }
}
