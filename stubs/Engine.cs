// Stand-in for the Unity engine's object model and player loop (UnityEngine.Object, GameObject,
// Component, Behaviour, MonoBehaviour, Transform): not Unity, a plain replacement that lets the
// scripts in src/ run in a console host. EngineLoop is the host's entry to the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b) return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Destruction here is immediate and sends no OnDisable or OnDestroy message to scripts;
        /// Unity delays it to the end of the frame and sends both.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj) obj.OnDestroy();
        }

        internal virtual void OnDestroy()
        {
            destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.activeInHierarchy && go.GetComponent<T>() is T found) return found;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            all.Add(this);
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        /// <summary>
        /// Matches the name only; Unity's GameObject.Find also accepts a path separated by slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        /// <summary>
        /// Deactivating sends no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (!wasActive && activeInHierarchy) Activate();
        }

        void Activate()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray()) behaviour.Wake();
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf) child.gameObject.Activate();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in require.types)
                {
                    if (GetComponent(required) == null) AddComponent(required);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.behaviours.Add(behaviour);
                if (activeInHierarchy) behaviour.Wake();
            }
            return component;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            return GetComponent(typeof(T)) is T found ? found : default;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        /// <summary>
        /// A message that no script has is silently ignored here; Unity's SendMessage logs an error
        /// when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var behaviour in GetComponents<MonoBehaviour>()) behaviour.Call(methodName);
        }

        internal override void OnDestroy()
        {
            base.OnDestroy();
            foreach (Transform child in transform) child.gameObject.OnDestroy();
            foreach (var component in components) component.destroyed = true;
            transform.SetParent(null, true);
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponent<T>() is T found) return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here sends no OnEnable or OnDisable, unlike Unity; it only stops Update
        /// through Ready.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        bool awoken;
        internal bool started;

        internal bool Ready => awoken && !destroyed && isActiveAndEnabled;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled) Call("OnEnable");
        }

        // A Unity message: a parameterless method of that name on any visibility; an exception is logged, as Unity does.
        internal void Call(string methodName)
        {
            var key = (GetType(), methodName);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, due = Time.now + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        /// <summary>
        /// Returns nothing here, whereas Unity returns a Coroutine. Only WaitForSeconds delays a
        /// step; any other yielded value, such as WaitForEndOfFrame, resumes on the next frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            EngineLoop.Advance(new EngineLoop.Routine { owner = this, steps = routine });
        }

        public void StopAllCoroutines()
        {
            EngineLoop.routines.RemoveAll(r => r.owner == this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
        public Vector3 eulerAngles { get; private set; }

        /// <summary>
        /// Parent rotation and scale are ignored: the world position is the parent's position plus
        /// localPosition, whereas Unity applies the parent's full transform.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public int GetSiblingIndex()
        {
            return parent != null ? parent.children.IndexOf(this) : GameObject.all.Where(go => go.transform.parent == null).ToList().IndexOf(gameObject);
        }

        /// <summary>
        /// Only sums Euler angles, each taken modulo 360, and moves no child; Unity composes a real
        /// rotation that children follow.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            var e = eulerAngles + eulers;
            eulerAngles = new Vector3(e.x % 360f, e.y % 360f, e.z % 360f);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
    }

    // Not a Unity API: the host's entry to the player loop.
    public static class EngineLoop
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resume;
            public int frame;
        }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static int frame;

        // One frame: Start for new components (in the order they were added), Update, due invokes and
        // coroutines, then the network's queued callbacks.
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            behaviours.RemoveAll(b => b.destroyed);
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.started && behaviour.Ready)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.Ready) behaviour.Call("Update");
            }
            foreach (var invocation in invokes.ToArray())
            {
                if (!invokes.Contains(invocation) || invocation.due > Time.now + 1e-6) continue;
                if (invocation.repeat > 0) invocation.due += invocation.repeat;
                else invokes.Remove(invocation);
                if (!invocation.owner.destroyed) invocation.owner.Call(invocation.method);
            }
            foreach (var routine in routines.ToArray())
            {
                if (!routines.Contains(routine) || routine.frame == frame) continue;
                if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (routine.resume <= Time.now + 1e-6)
                {
                    routines.Remove(routine);
                    Advance(routine);
                }
            }
            Photon.Pun.PhotonCloud.Dispatch();
        }

        internal static void Advance(Routine routine)
        {
            if (!routine.steps.MoveNext()) return;
            routine.frame = frame;
            routine.resume = Time.now + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0f);
            routines.Add(routine);
        }

        // A fresh scene: no objects, no pending calls, time and input back to zero.
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) go.destroyed = true;
            GameObject.all.Clear();
            behaviours.Clear();
            invokes.Clear();
            routines.Clear();
            Time.now = 0;
            Input.Reset();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(params Type[] types)
        {
            this.types = types;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }
}
