// Stand-in for the Unity player's frame loop, plus the host side that the engine's editor and device
// would play: build a scene, run frames, press a key, keep the save folder. Not Unity's API beyond the
// lifecycle it drives (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, coroutines, invokes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wakeAt;
            public int frame;
        }

        internal class Delayed
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static readonly List<Delayed> invokes = new List<Delayed>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        static KeyCode pressed;
        static float fixedTime;

        /// <summary>
        /// Registers the code that builds a scene's objects, as the scene file would hold them.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Empties the world and the clocks, and keeps the prefs in the given folder from now on.
        /// </summary>
        public static void Reset(string dataFolder)
        {
            Clear();
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = fixedTime = 0f;
            Time.frameCount = 0;
            Application.persistentDataPath = dataFolder;
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// Destroys the current scene's objects and builds the named one now.
        /// </summary>
        public static void Load(string scene)
        {
            Clear();
            if (!scenes.TryGetValue(scene, out Action build))
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded");
                return;
            }
            Time.timeSinceLevelLoad = 0f;
            Application.loadedLevelName = scene;
            build();
        }

        static void Clear()
        {
            pendingScene = null;
            pressed = KeyCode.None;
            foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(root);
            }
            doomed.Clear();
            invokes.Clear();
            routines.Clear();
        }

        /// <summary>
        /// The key is down (and up) in the next frame only.
        /// </summary>
        public static void Press(KeyCode key)
        {
            pressed = key;
        }

        public static void Run(int frames, float seconds = 1f / 60f)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame(seconds);
            }
        }

        /// <summary>
        /// Saves the prefs, as the player does when it quits.
        /// </summary>
        public static void Stop()
        {
            PlayerPrefs.Save();
        }

        static void Frame(float seconds)
        {
            float delta = seconds * Time.timeScale;
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.realtimeSinceStartup += seconds;
            Time.time += delta;
            Time.timeSinceLevelLoad += delta;
            Input.key = pressed;
            pressed = KeyCode.None;

            foreach (Behaviour behaviour in Live().Where(b => !b.started && Runs(b)))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            fixedTime += delta;
            // Unlike Unity, which caps how much time one frame may add (Time.maximumDeltaTime) and
            // so how many fixed steps it runs, this runs every whole fixed step the scaled delta
            // allows and carries the rest in fixedTime: a 1 s frame at the default 0.02 gives 50
            // FixedUpdate calls.
            while (Time.fixedDeltaTime > 0f && fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Behaviour behaviour in Live().Where(b => b.started && Runs(b)))
                {
                    Call(behaviour, "FixedUpdate");
                }
            }
            Time.deltaTime = delta;
            foreach (Behaviour behaviour in Live().Where(b => b.started && Runs(b)))
            {
                Call(behaviour, "Update");
            }
            foreach (Delayed call in invokes.ToList())
            {
                if (!call.owner)
                {
                    invokes.Remove(call);
                }
                else if (call.at <= Time.time && invokes.Remove(call))
                {
                    Call(call.owner, call.method);
                }
            }
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (routine.frame < Time.frameCount && Time.time >= routine.wakeAt && routines.Remove(routine))
                {
                    Resume(routine);
                }
            }
            foreach (var entry in doomed.Where(d => d.at <= Time.time).ToList())
            {
                doomed.Remove(entry);
                DestroyNow(entry.obj);
            }
            Input.key = KeyCode.None;
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
        }

        static List<Behaviour> Live()
        {
            return objects.SelectMany(g => g.components).OfType<Behaviour>().ToList();
        }

        static bool Runs(Behaviour behaviour)
        {
            return behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject g in Subtree(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        /// <summary>
        /// Applies a change of active flag or parent, then runs OnDisable on what left the active
        /// hierarchy and Awake (once) and OnEnable on what joined it.
        /// </summary>
        internal static void Change(GameObject root, Action change)
        {
            List<GameObject> before = Subtree(root).Where(g => g.activeInHierarchy).ToList();
            change();
            List<GameObject> after = Subtree(root).Where(g => g.activeInHierarchy).ToList();
            foreach (GameObject g in before.Except(after))
            {
                Sleep(g);
            }
            foreach (GameObject g in after.Except(before))
            {
                foreach (Behaviour behaviour in g.components.OfType<Behaviour>().ToList())
                {
                    Wake(behaviour);
                }
            }
        }

        internal static void Wake(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, "OnEnable");
            }
        }

        static void Sleep(GameObject g)
        {
            foreach (Behaviour behaviour in g.components.OfType<Behaviour>().Where(b => b.awoken && b.enabled).ToList())
            {
                Call(behaviour, "OnDisable");
            }
            routines.RemoveAll(r => r.owner.gameObject == g);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject root && root)
            {
                List<GameObject> all = Subtree(root).ToList();
                foreach (GameObject g in all.Where(g => g.activeInHierarchy))
                {
                    Sleep(g);
                }
                root.transform.parent?.children.Remove(root.transform);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
            }
            else if (obj is Component component && component)
            {
                if (component is Behaviour b && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, "OnDisable");
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        /// <summary>
        /// Calls a method of that name with no argument (any access, declared on the type or a base
        /// type). False when there is none. Exceptions are logged, as the engine does, and the frame
        /// goes on.
        /// </summary>
        internal static bool Call(Behaviour target, string name)
        {
            if (!methods.TryGetValue((target.GetType(), name), out MethodInfo method))
            {
                for (Type type = target.GetType(); method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(target.GetType(), name)] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static void Resume(Routine routine)
        {
            bool more;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (more)
            {
                routine.frame = Time.frameCount;
                // Only WaitForSeconds waits in time here; any other yielded value, a nested
                // IEnumerator included, waits one frame as null does, whereas Unity would run a
                // nested IEnumerator to its end before resuming.
                routine.wakeAt = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                routines.Add(routine);
            }
        }

        /// <summary>
        /// Copies a GameObject with its children and components; fields that referred inside the
        /// original point at the copies. Awake and OnEnable run once the copy is wired and placed.
        /// </summary>
        internal static T Copy<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, null, map);
            foreach (Component component in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                Remap(component, map);
            }
            foreach (var pair in map.Where(p => p.Key is GameObject && p.Value != copy))
            {
                ((GameObject)pair.Value).active = ((GameObject)pair.Key).active;
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                copy.transform.rotation = rotation.Value;
            }
            Change(copy, () => copy.active = source.active);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            Transform from = source.transform;
            var copy = new GameObject(source.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.active = false;
            copy.tag = source.tag;
            copy.transform.SetParent(parent, false);
            Transform to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rect)
            {
                ((RectTransform)to).anchoredPosition = rect.anchoredPosition;
            }
            map[source] = copy;
            map[from] = to;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, serialized or not, and the copy shares any
                // list or other reference object with the original; Unity's Instantiate copies
                // only serialized fields and gives the copy its own lists.
                Component clone = copy.Attach(component.Clone());
                if (clone is Behaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                map[component] = clone;
            }
            foreach (Transform child in from.children)
            {
                Clone(child.gameObject, to, map);
            }
            return copy;
        }

        static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    // Only fields typed Object or Object[] are redirected to the copies;
                    // references held in a List or a nested class still point into the original,
                    // which Unity's Instantiate would remap as well.
                    if (value is Object reference && map.TryGetValue(reference, out Object mapped))
                    {
                        field.SetValue(component, mapped);
                    }
                    else if (value is Object[] array)
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (!(copy[i] is null) && map.TryGetValue(copy[i], out mapped))
                            {
                                copy[i] = mapped;
                            }
                        }
                        field.SetValue(component, copy);
                    }
                }
            }
        }
    }
}
