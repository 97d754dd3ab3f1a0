// Stand-in for the Unity player loop (not a Unity type): the host-only members that build and run a
// scene here - Step (one frame), Reset (end the scene), Prefab, AddResource and Blank - and the
// bookkeeping behind lifecycle messages, coroutines, invokes and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by the game's messages, coroutines and invokes (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal class Invocation
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public double time;
            public readonly float repeat;
            public Invocation(MonoBehaviour target, string method, double time, float repeat)
            {
                this.target = target; this.method = method; this.time = time; this.repeat = repeat;
            }
        }

        /// <summary>Runs one frame: Start of new behaviours, physics, Update, coroutines, invokes, tweens.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            foreach (var mb in behaviours.ToList())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            // Physics steps once per call with the frame's own time here. Unity by default steps
            // 2D physics in its fixed-update loop at a fixed interval, which can be zero or
            // several times in one frame.
            Physics2D.Simulate(deltaTime);
            // Only Update is sent each frame here. Unity also sends FixedUpdate and LateUpdate,
            // which behaviours never receive in this stub.
            foreach (var mb in behaviours.ToList())
                if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (var co in coroutines.ToList())
                if (!co.done && co.frame < frame && Ready(co)) Advance(co);
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.Where(i => i.time <= Time.now).OrderBy(i => i.time).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.repeat >= 0) inv.time += Math.Max(inv.repeat, 0.0001f);
                else invokes.Remove(inv);
                if (!inv.target) { invokes.Remove(inv); continue; }
                Call(inv.target, inv.method);
            }
            DG.Tweening.TweenRunner.Step(deltaTime);
        }

        /// <summary>Ends the scene: every object destroyed, PlayerPrefs cleared, time 0, registered assets dropped.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            resources.Clear();
            Errors.Clear();
            DG.Tweening.TweenRunner.Clear();
            Physics2D.Clear();
            PlayerPrefs.DeleteAll();
            Social.Clear();
            Time.now = 0;
            Time.deltaTime = 0;
            frame = 0;
        }

        /// <summary>An asset GameObject: it never gets messages, physics ignores it, Instantiate copies it into a live one.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.asset = true;
            return go;
        }

        /// <summary>Registers an asset for Resources.Load(path).</summary>
        public static void AddResource(string path, Object asset) => resources[path] = asset;

        /// <summary>Gives each null public field of an engine type a blank object, as a scene's placeholders.</summary>
        public static void Blank(Component component)
        {
            InitFields(component);
            foreach (var f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(component) != null || f.FieldType.Assembly != typeof(Host).Assembly) continue;
                Type t = f.FieldType;
                object blank = null;
                if (t == typeof(GameObject) || t == typeof(Transform) || typeof(Component).IsAssignableFrom(t))
                {
                    var go = new GameObject(f.Name);
                    go.transform.SetParent(component.transform, false);
                    blank = t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : (object)go.AddComponent(t);
                }
                else if (t == typeof(Sprite)) blank = new Sprite(f.Name, Vector2.one);
                else if (typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    var o = (Object)Activator.CreateInstance(t);
                    o.name = f.Name;
                    blank = o;
                }
                if (blank != null) f.SetValue(component, blank);
            }
        }

        internal static void InitFields(Component c)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null || f.IsInitOnly) continue;
                Type t = f.FieldType;
                // Only List<> fields and parameterless [Serializable] plain classes are created
                // here. Unity's serializer would also turn a null public string into an empty
                // string and a null public array into an empty array, but both stay null here.
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
                         && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        // ---- messages ----
        static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) break;
            }
            return methods[(type, name)] = m;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            var m = Find(c.GetType(), message, args.Length);
            if (m != null) Run(() => m.Invoke(c, args));
        }

        static void Call(MonoBehaviour target, string method)
        {
            var m = Find(target.GetType(), method, 0);
            if (m == null) Debug.Log("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
            else Run(() => m.Invoke(target, null));
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Errors.Add(inner);
                Console.WriteLine(inner);
            }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!behaviours.Contains(mb)) behaviours.Add(mb);
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.on && mb.gameObject.Live) Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (var c in go.components.ToList()) if (go.Live) Wake(c);
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.on) Send(mb, "OnDisable");
                    foreach (var co in coroutines.Where(x => x.owner == (object)mb)) co.done = true;
                }
            foreach (var child in go.transform.children.ToList()) Deactivate(child.gameObject);
        }

        // ---- coroutines ----
        static bool Ready(Coroutine co)
        {
            if (!co.owner || !co.owner.gameObject.Live) return false;
            switch (co.waiting)
            {
                case WaitForSeconds w: return Time.now >= co.resumeAt - 1e-6;
                case WaitUntil u: return u.predicate();
                case WWW www: return www.isDone;
                case Coroutine c: return c.done;
                // Any other yielded value, null included, resumes at the next frame's coroutine
                // pass. Unity resumes WaitForEndOfFrame later in the same frame.
                default: return true;
            }
        }

        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved = false;
                Run(() => moved = top.MoveNext());
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = y;
                co.frame = frame;
                if (y is WaitForSeconds w) co.resumeAt = Time.now + w.seconds;
                return;
            }
        }

        // ---- Instantiate ----
        internal static Object Copy(Object original, (Vector3 position, Quaternion rotation)? place)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Unity's Instantiate also copies other objects, such as ScriptableObjects and
            // materials. Here anything that is neither a GameObject nor a component throws.
            if (source == null) throw new ArgumentException("Instantiate copies GameObjects and components here");
            var map = new Dictionary<object, object>();
            var pairs = new List<(Component, Component)>();
            GameObject copy = CloneTree(source, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            copy.name = source.name + "(Clone)";
            if (place.HasValue)
            {
                copy.transform.position = place.Value.position;
                copy.transform.rotation = place.Value.rotation;
            }
            if (source.activeSelf)
            {
                copy.active = true;
                Activate(copy);
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.active = false;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.Attach(go);
                if (c is Behaviour b) ((Behaviour)n).on = b.on;
                go.components.Add(n);
                if (n is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in source.transform.children)
            {
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.SetParent(go.transform, false);
                cc.active = child.gameObject.activeSelf;
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : value;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Instances of plain [Serializable] classes come back as the same reference, so the
            // original and the copy share them. Unity's Instantiate gives the copy its own
            // serialized instance.
            return value;
        }
    }
}
