// Stand-in for the Unity engine's player loop, scene loading, prefabs and Instantiate; Engine is this stand-in's own API for the start and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        public static event Action OnReset;
        public static int Frame { get; private set; }
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly HashSet<Object> Kept = new HashSet<Object>();
        internal static bool quit;
        static bool loading;
        static float fixedAccumulator;
        static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();

        static Engine()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (_, e) => KeepInitialStatics(e.LoadedAssembly);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                KeepInitialStatics(assembly);
        }

        // Entering play mode reloads the scripts, so Reset puts their static fields back to these first values.
        static void KeepInitialStatics(Assembly assembly)
        {
            if (!assembly.GetReferencedAssemblies().Any(r => r.Name == typeof(Engine).Assembly.GetName().Name))
                return;
            foreach (var type in assembly.GetTypes().Where(t => typeof(Object).IsAssignableFrom(t) && !t.ContainsGenericParameters))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    initialStatics[field] = field.GetValue(null);
            }
        }

        public static void Reset()
        {
            OnReset?.Invoke();
            foreach (var g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            toDestroy.Clear();
            Kept.Clear();
            quit = loading = false;
            Frame = 0;
            fixedAccumulator = 0f;
            Time.time = 0f;
            Time.deltaTime = 0.02f;
            Physics.Reset();
            Input.Reset();
            Debug.Logged.Clear();
            PlayerPrefs.Reset();
            Random.InitState(0);
            foreach (var initial in initialStatics)
                initial.Key.SetValue(null, initial.Value);
        }

        public static void BeginLoad() => loading = true;

        public static void EndLoad()
        {
            loading = false;
            foreach (var g in SceneObjects())
                if (g.activeInHierarchy) WakeObject(g);
        }

        public static GameObject Prefab(string name) => new GameObject(name, true);

        internal static void Register(GameObject g) => objects.Add(g);
        internal static List<GameObject> SceneObjects() => objects.Where(g => g.InScene).ToList();

        static IEnumerable<Behaviour> Behaviours(bool activeOnly = true) =>
            SceneObjects().Where(g => !activeOnly || g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>().ToList());

        public static void Step(float dt = 0.02f)
        {
            Frame++;
            Time.time += dt;
            Input.BeginFrame();
            fixedAccumulator += dt;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallStarts();
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            CallStarts();
            Broadcast("Update");
            foreach (var m in Behaviours().OfType<MonoBehaviour>())
            {
                foreach (var co in m.coroutines.ToList()) co.Step();
                foreach (var inv in m.invokes.Where(i => i.time <= Time.time).ToList())
                {
                    m.invokes.Remove(inv);
                    Send(m, inv.method);
                }
            }
            Broadcast("LateUpdate");
            // OnGUI is sent once per step here; Unity sends it for every GUI event, so at least
            // twice a frame.
            Broadcast("OnGUI");
            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
        }

        public static void Run(float seconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            while (!quit && (seconds <= 0 || clock.Elapsed.TotalSeconds < seconds))
            {
                System.Threading.Thread.Sleep(16);
                double now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
            }
        }

        static void CallStarts()
        {
            foreach (var b in Behaviours().Where(b => b.live && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Behaviours().Where(b => b.live && b.started)) Send(b, message);
        }

        internal static void Send(Behaviour b, string message, params object[] args)
        {
            if (b.destroyed) return;
            var key = (b.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out var method))
            {
                // Only a method with exactly as many parameters as were passed is found, while
                // Unity also calls collision and trigger messages declared without their
                // parameter.
                for (var t = b.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void SendAll(GameObject g, string message, object arg)
        {
            foreach (var b in g.components.OfType<Behaviour>().Where(b => b.awoken).ToList()) Send(b, message, arg);
        }

        internal static void SetLive(Behaviour b, bool live)
        {
            if (b.live == live) return;
            b.live = live;
            Send(b, live ? "OnEnable" : "OnDisable");
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour b && !loading && c.gameObject.InScene && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabledFlag && b.gameObject.activeInHierarchy) SetLive(b, true);
        }

        static void WakeObject(GameObject g)
        {
            foreach (var b in g.components.OfType<Behaviour>().ToList()) Wake(b);
        }

        internal static void ActiveChanged(GameObject g, bool active)
        {
            if (loading || !g.InScene) return;
            if (active) Activate(g.transform);
            else Deactivate(g.transform);
        }

        static void Activate(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            WakeObject(t.gameObject);
            foreach (Transform child in t) Activate(child);
        }

        static void Deactivate(Transform t)
        {
            foreach (var b in t.gameObject.components.OfType<Behaviour>().ToList())
            {
                SetLive(b, false);
                (b as MonoBehaviour)?.StopAllCoroutines();
            }
            foreach (Transform child in t) Deactivate(child);
        }

        internal static void Destroy(Object o)
        {
            if (o != null && !toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) DestroyNow(c);
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    SetLive(b, false);
                    if (b.awoken) Send(b, "OnDestroy");
                    (b as MonoBehaviour)?.StopAllCoroutines();
                }
                c.destroyed = true;
            }
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            var root = CloneHierarchy(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            loading = wasLoading;
            if (!loading && root.InScene) Activate(root.transform);
            return original is GameObject ? root as T : (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            g.SetActiveRaw(source.activeSelf);
            map[source] = g;
            if (source.transform is RectTransform rect) ((RectTransform)g.AddRaw(typeof(RectTransform))).sizeDelta = rect.sizeDelta;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            map[source.transform] = g.transform;
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = g.AddRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                map[c] = copy;
            }
            foreach (Transform child in source.transform) CloneHierarchy(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField));
                    if (serialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(target, CloneValue(f.GetValue(source), map));
                }
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case UnityEventBase e:
                    return e.Clone(map);
                case string _:
                    return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CloneValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CloneValue(item, map));
                    return copy;
            }
            // Any other reference object, such as an instance of a [Serializable] class or a
            // dictionary, comes back as the same instance, so the clone and the original share it;
            // Unity gives the clone its own copy of a serializable class and does not copy a
            // dictionary at all.
            var type = value.GetType();
            if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Namespace != "UnityEngine") CopyFields(value, value, map);
            return value;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Application
    {
        /// <summary>
        /// This only sets the flag that ends Engine.Run; nothing is torn down and no
        /// OnApplicationQuit message is sent.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from seed 0 and Engine.Reset seeds it with 0 again, so every run
        /// repeats the same numbers, whereas Unity seeds its generator differently at each start.
        /// </summary>
        static System.Random random = new System.Random(0);
        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>
        /// NextDouble is below 1, so value and Range(float) never reach their upper bound, while
        /// Unity's value and float Range include it.
        /// </summary>
        public static float value => (float)random.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Debug
    {
        public static readonly List<string> Logged = new List<string>();

        static void Write(string level, object message)
        {
            string line = level + message;
            lock (Logged) Logged.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context object is ignored here.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
    }
}
