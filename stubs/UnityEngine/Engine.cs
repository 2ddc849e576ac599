// Stand-in for the Unity engine: the headless player loop. Not a Unity type: the host (example/, tests/)
// registers the build list, feeds input and steps frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class SceneData
        {
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        internal static readonly SortedDictionary<int, (string name, Action build)> buildList = new SortedDictionary<int, (string, Action)>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static SceneData activeScene;
        static SceneData building;
        static readonly List<(SceneData scene, LoadSceneMode mode)> pendingLoads = new List<(SceneData, LoadSceneMode)>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Unloads everything and puts time, input, screen, PlayerPrefs and the build list back to the start.</summary>
        public static void Reset()
        {
            foreach (SceneData scene in scenes.ToList()) Unload(scene);
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            buildList.Clear();
            pendingLoads.Clear();
            doomed.Clear();
            coroutines.Clear();
            invokes.Clear();
            activeScene = null;
            Time.Reset();
            Input.Feed(Array.Empty<KeyCode>(), null);
            Physics.contacts.Clear();
            PlayerPrefs.DeleteAll();
            Screen.Reset();
            Random.source = new System.Random(1);
        }

        public static void AddScene(int buildIndex, string name, Action build) => buildList[buildIndex] = (name, build);

        /// <summary>Marks a built hierarchy as a prefab: out of every scene, and sent no messages.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (GameObject go in Hierarchy(root))
            {
                go.prefab = true;
                go.scene = null;
                objects.Remove(go);
            }
            return root;
        }

        public static void Step(params KeyCode[] keys) => Step(null, keys);
        public static void Step(Vector2 drag, params KeyCode[] keys) => Step((Vector2?)drag, keys);

        /// <summary>One frame: physics, Start, Update, coroutines and Invokes, LateUpdate, then what waits for the frame's end.</summary>
        static void Step(Vector2? drag, KeyCode[] keys)
        {
            Time.Advance();
            Input.Feed(keys, drag);
            Physics.Triggers();
            Call("Update");
            RunCoroutines();
            Call("LateUpdate");

            // What OnDestroy destroys goes in the same pass.
            for (int i = 0; i < doomed.Count; i++) DestroyNow(doomed[i]);
            doomed.Clear();
            while (pendingLoads.Count > 0)
            {
                var (scene, mode) = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                Build(scene, mode);
            }
            Screen.Apply();
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(o => o.components.ToList()).OfType<MonoBehaviour>();

        static bool Runs(Behaviour b) => b.Alive && b.enabled && b.awoken && b.gameObject.activeInHierarchy;

        static void Call(string message)
        {
            // Start comes before a behaviour's first Update or LateUpdate, even when it was enabled this frame.
            List<MonoBehaviour> pending;
            while ((pending = Behaviours().Where(b => !b.started && Runs(b)).ToList()).Count > 0)
                foreach (MonoBehaviour b in pending.Where(b => !b.started && Runs(b)))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (Runs(b)) Send(b, message);
        }

        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            if (messages.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return messages[(type, name, parameters)] = found;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo method = FindMessage(c.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception is logged and the frame goes on.
                Console.WriteLine(e.InnerException);
            }
        }

        internal static void Register(GameObject go)
        {
            go.scene = building ?? activeScene;
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Hierarchy(c.gameObject)));

        /// <summary>The root and the children under it that are active themselves.</summary>
        static IEnumerable<GameObject> Lit(GameObject root) =>
            new[] { root }.Concat(root.transform.children.Where(c => c.gameObject.active).ToList().SelectMany(c => Lit(c.gameObject)));

        /// <summary>A prefab, or an object of the scene being built: it gets no messages yet.</summary>
        static bool Dormant(GameObject go) => go.prefab || go.scene != null && go.scene == building;

        /// <summary>Awake and OnEnable for what has not had them, unless the object is dormant.</summary>
        internal static void Wake(GameObject go)
        {
            if (Dormant(go) || !go.activeInHierarchy || go.destroyed) return;
            foreach (Component c in go.components.ToList().Where(c => !c.awoken))
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c is Behaviour b && b.enabled && go.activeInHierarchy) Send(b, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (active)
            {
                Wake(go);
                return;
            }
            if (Dormant(go)) return;
            foreach (GameObject o in Lit(go))
                foreach (Component c in o.components.ToList())
                {
                    StopAll(c);
                    if (c is Behaviour b && b.enabled && b.awoken) Send(b, "OnDisable");
                }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.awoken && b.gameObject.activeInHierarchy) Send(b, b.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !doomed.Contains(obj)) doomed.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                foreach (GameObject o in Hierarchy(go))
                {
                    foreach (Component c in o.components.Where(c => c.awoken).ToList()) Send(c, "OnDestroy");
                    o.destroyed = true;
                    objects.Remove(o);
                }
                go.transform.parent = null;
            }
            else if (obj is Component c)
            {
                StopAll(c);
                if (c is Behaviour b && b.enabled && b.awoken && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject root = original is Component component ? component.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(root, null, map);
            foreach (var pair in map.Where(p => p.Key is Component))
                CopyFields(pair.Key, pair.Value, map);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name,
                                      source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.layer = source.layer;
            copy.active = source.active;
            copy.transform.parent = parent;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>Copies every field, pointing references inside the cloned hierarchy at the clones.</summary>
        static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    object value = f.GetValue(source);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    else if (value is Object[] array)
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] is Object item && map.TryGetValue(item, out Object m)) copy[i] = m;
                        value = copy;
                    }
                    f.SetValue(target, value);
                }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co != null) co.done = true;
        }

        static void StopAll(Component owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        static void Resume(Coroutine co)
        {
            co.waitFor = null;
            co.until = 0;
            co.frame = Time.frameCount;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Console.WriteLine(e);
                return;
            }
            if (co.routine.Current is WaitForSeconds wait) co.until = Time.time + wait.seconds;
            else co.waitFor = co.routine.Current as Coroutine;
        }

        static void RunCoroutines()
        {
            // Deactivation and Destroy have already stopped what belongs to those objects.
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && Time.frameCount > co.frame && (co.waitFor != null ? co.waitFor.done : Time.time >= co.until)) Resume(co);
            coroutines.RemoveAll(c => c.done);

            foreach (var call in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(call);
                Send(call.owner, call.method);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

        internal static void Load(string name, int buildIndex, LoadSceneMode mode)
        {
            int index = name == null ? buildIndex : buildList.Where(e => e.Value.name == name).Select(e => e.Key).DefaultIfEmpty(-1).First();
            if (!buildList.ContainsKey(index))
            {
                Debug.LogError($"Scene '{name ?? buildIndex.ToString()}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            var scene = new SceneData { name = buildList[index].name, buildIndex = index };
            scenes.Add(scene);
            pendingLoads.Add((scene, mode));
        }

        static void Build(SceneData scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData other in scenes.Where(s => s != scene && s.loaded).ToList()) Unload(other);
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
            building = scene;
            buildList[scene.buildIndex].build();
            building = null;
            scene.loaded = true;
            foreach (GameObject go in objects.Where(o => o.scene == scene && o.transform.parent == null).ToList()) Wake(go);
            SceneManager.sceneLoaded?.Invoke(new Scene(scene), mode);
        }

        internal static void Unload(SceneData scene)
        {
            foreach (GameObject go in objects.Where(o => o.scene == scene && o.transform.parent == null).ToList()) DestroyNow(go);
            scenes.Remove(scene);
            pendingLoads.RemoveAll(p => p.scene == scene);
            if (activeScene == scene) activeScene = scenes.FirstOrDefault(s => s.loaded);
            SceneManager.sceneUnloaded?.Invoke(new Scene(scene));
        }
    }
}
