// Stand-in for Unity's engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour
// and Transform, with the lifecycle messages, Instantiate/Destroy and the "destroyed equals null" rule.
// Nothing is rendered; Host runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed flag makes an Object compare equal to null and convert to false, and every
    /// GameObject begins with a Transform and enters Host.objects. Lifecycle messages go through
    /// Host only while the object is Live: not destroyed, not under an asset root and active up its
    /// whole parent chain.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Host.Copy(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Host.Copy(original, (position, rotation));

        /// <summary>
        /// Destruction happens at once here: a GameObject leaves its parent and Host.objects and
        /// compares equal to null before the call returns, unlike Unity, which waits until the end
        /// of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            Host.objects.Add(this);
        }

        internal bool IsAsset => transform.root.gameObject.asset;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Live => !destroyed && !IsAsset && activeInHierarchy;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Host.InitFields(c);
            c.Attach(this);
            components.Add(c);
            if (Live) Host.Wake(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (Live && c is Behaviour b && b.enabled) Host.Send(c, "OnDisable");
            components.Remove(c);
            c.destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T);
        public T GetComponentInChildren<T>() => transform.FindInChildren<T>();

        public void SetActive(bool value)
        {
            if (value == active) return;
            if (!value && Live) Host.Deactivate(this);
            active = value;
            if (value && activeInHierarchy && !IsAsset) Host.Activate(this);
        }

        internal void DestroyTree()
        {
            if (Live) Host.Deactivate(this);
            transform.SetParent(null, false);
            MarkDestroyed(this);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            Host.objects.Remove(go);
            foreach (var child in go.transform.children.ToList()) MarkDestroyed(child.gameObject);
        }
    }

    public class Component : Object
    {
        GameObject owner;
        internal void Attach(GameObject go) { owner = go; }
        public override string name { get => owner.name; set => owner.name = value; }
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (gameObject != null && gameObject.Live) Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        internal bool isActiveAndEnabled => on && gameObject.Live;
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waiting;
        internal double resumeAt;
        internal int frame;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; stack.Push(routine); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.Live)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            Host.Advance(co);
            return co;
        }

        public void StopCoroutine(Coroutine co) { if (co != null) co.done = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Host.coroutines.Where(c => c.owner == (object)this && c.routine == routine)) co.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var co in Host.coroutines.Where(c => c.owner == (object)this)) co.done = true;
        }

        public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation(this, methodName, Time.time + time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Invocation(this, methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.target == (object)this);
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 position
        {
            // Only the parent chain's positions are added, so a parent's rotation and scale do not
            // move the child here, unlike Unity, where the full parent transform applies.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        /// <summary>
        /// The local rotation is returned as the world one, ignoring every parent's rotation,
        /// unlike Unity.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 right
        {
            get
            {
                // Only the z angle is used, so this is the world x axis turned in the plane, while
                // Unity applies the whole rotation, x and y included.
                float a = localRotation.eulerAngles.z * Mathf.Deg2Rad;
                return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0);
            }
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (was && !now && !gameObject.IsAsset) Host.Deactivate(gameObject);
            if (!was && now && !gameObject.IsAsset) Host.Activate(gameObject);
        }

        public void Translate(Vector3 translation)
        {
            // As with right, the offset is turned by the z angle alone, and parents' rotation and
            // scale are not applied, unlike Unity's Translate.
            float a = localRotation.eulerAngles.z * Mathf.Deg2Rad;
            position += new Vector3(translation.x * Mathf.Cos(a) - translation.y * Mathf.Sin(a),
                translation.x * Mathf.Sin(a) + translation.y * Mathf.Cos(a), translation.z);
        }

        internal T FindInChildren<T>()
        {
            if (!gameObject.activeInHierarchy) return default;
            T found = gameObject.GetComponent<T>();
            if (found != null) return found;
            foreach (var c in children)
            {
                found = c.FindInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }
    }
}
