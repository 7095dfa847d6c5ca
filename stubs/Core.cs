// Stand-in for the Unity engine's core (objects, components, messages, the frame, input), not Unity
// itself: written from what the game's scripts call, so that they run on .NET with nothing drawn.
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
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }
        internal virtual bool Alive => !destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
            {
                foreach (FieldInfo f in Serializer.Fields(pair.Key.GetType()))
                    f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
                Serializer.Fill(pair.Value);
            }
            copy.name = source.name + "(Clone)";
            copy.transform.localScale = source.transform.localScale;
            copy.transform.SetPositionAndRotation(source.transform.position, source.transform.rotation);
            Engine.Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeSelf = source.activeSelf, layer = source.layer };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform t = Copy(child.gameObject, map).transform;
                t.parentTransform = copy.transform;
                copy.transform.children.Add(t);
                t.localPosition = child.localPosition;
                t.localRotation = child.localRotation;
                t.localScale = child.localScale;
            }
            return copy;
        }

        /// <summary>
        /// Only Object references, arrays and generic lists are remapped. An instance of a
        /// [Serializable] class is shared by original and clone, whereas Unity gives the clone its
        /// own copy.
        /// </summary>
        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
                return n;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) n.Add(Map(item, map));
                return n;
            }
            return value;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (!(obj is null)) Engine.doomed.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyImmediate(child.gameObject);
                g.transform.parentTransform?.children.Remove(g.transform);
                Engine.objects.Remove(g);
            }
            else if (obj is Component c) c.gameObject.components.Remove(c);
            // No OnDisable or OnDestroy is sent, unlike Unity, and a Transform can be removed this
            // way, which Unity refuses.
            obj.destroyed = true;
        }

        /// <summary>HOST-side search of the scene, as Unity's own: live components on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Scene<T>();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene
        {
            get
            {
                Transform t = transform;
                while (!(t.parent is null)) t = t.parent;
                return Alive && !t.gameObject.asset;
            }
        }

        public void SetActive(bool value)
        {
            // Deactivating sends nothing, and activating only wakes components not yet awoken.
            // Unity also sends OnDisable and OnEnable on each change.
            activeSelf = value;
            if (value) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T));
            c.gameObject = this;
            components.Add(c);
            Serializer.Fill(c);
            if (InScene && activeInHierarchy) Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();
        public Component[] GetComponentsInChildren(Type type) => Tree().SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();

        internal IEnumerable<GameObject> Tree()
        {
            if (!activeSelf) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Tree()) yield return g;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Alive => !destroyed && gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public Component[] GetComponentsInChildren(Type type) => gameObject.GetComponentsInChildren(type);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it sends no OnEnable or OnDisable, as Unity's enabled
        /// property would.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T o = Activator.CreateInstance<T>();
            Serializer.Fill(o);
            return o;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                SetPositionAndRotation(p, r);
            }
        }

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set
            {
                if (parentTransform is null) { localPosition = value; return; }
                Vector3 l = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                Vector3 s = parentTransform.lossyScale;
                localPosition = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public void SetPositionAndRotation(Vector3 p, Quaternion r)
        {
            position = p;
            rotation = r;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Turn(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);

        void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
    }

    /// <summary>HOST: what the engine's player loop and scene loading do.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>A GameObject that is an asset: outside the scene, it gets no messages.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        /// <summary>One frame of 0.02 s: Start where due, FixedUpdate, the physics step, Update, then the due destroys.</summary>
        public static void Frame()
        {
            // Each frame runs exactly one FixedUpdate and no LateUpdate, whereas Unity may run
            // FixedUpdate zero or several times per frame and sends LateUpdate. Time.time advances
            // only after Update, so the first frame sees 0.
            foreach (Behaviour b in Running())
                if (!b.started) { b.started = true; Send(b, "Start"); }
            foreach (Behaviour b in Running())
                if (b.started) Send(b, "FixedUpdate");
            Physics.Step(Time.fixedDeltaTime);
            foreach (Behaviour b in Running())
                if (b.started) Send(b, "Update");
            Time.time += Time.deltaTime;
            foreach (var d in doomed.Where(d => d.due <= Time.time + 1e-4f).ToArray())
            {
                doomed.Remove(d);
                if (!d.obj.destroyed) Object.DestroyImmediate(d.obj);
            }
            Input.EndFrame();
        }

        /// <summary>An empty scene, time 0, no input, no network.</summary>
        public static void Clear()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear();
            doomed.Clear();
            Time.time = 0;
            Input.Clear();
            Physics.Clear();
            Unity.Netcode.NetworkManager.Singleton = null;
        }

        static Behaviour[] Running() => Scene<Behaviour>().Where(b => b.enabled).ToArray();

        internal static T[] Scene<T>() =>
            objects.Where(g => g.InScene && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        internal static void Wake(GameObject g)
        {
            if (!g.InScene || !g.activeInHierarchy) return;
            foreach (Component c in g.Tree().SelectMany(o => o.components).ToArray())
                if (!c.awoken) Awake(c);
        }

        internal static void Awake(Component c)
        {
            c.awoken = true;
            // Only Awake is sent. OnEnable, which Unity sends right after Awake to an enabled
            // behaviour, never is.
            Send(c, "Awake");
        }

        /// <summary>Calls a message found by name on the component's class or its bases, whatever its access.</summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            if (!messages.TryGetValue((c.GetType(), message), out MethodInfo m))
            {
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == (arg == null ? 0 : 1));
                messages[(c.GetType(), message)] = m;
            }
            try { m?.Invoke(c, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }
    }

    /// <summary>What Unity's serializer does to a new or copied object: the fields it keeps and their defaults.</summary>
    static class Serializer
    {
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        internal static void Fill(object o, int depth = 0)
        {
            foreach (FieldInfo f in Fields(o.GetType()).Where(f => f.GetValue(o) == null))
            {
                Type t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t == typeof(AnimationCurve)) v = Activator.CreateInstance(t);
                else if (depth < 7 && t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                         && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(t);
                    Fill(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }
    }

    /// <summary>
    /// Only these keys exist here, each with the value Unity's KeyCode gives it.
    /// </summary>
    public enum KeyCode { None = 0, Space = 32, A = 97, D = 100, E = 101, F = 102, Q = 113, S = 115, W = 119, LeftShift = 304, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    /// <summary>The keyboard and mouse; the Press, Release, SetAxis and mousePosition setters are the HOST's.</summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
        public static bool GetButton(string name) => GetKey(Button(name));
        public static bool GetButtonUp(string name) => !held.Contains(Button(name)) && last.Contains(Button(name));
        public static float GetAxisRaw(string name) => GetAxis(name);

        public static float GetAxis(string name)
        {
            // Horizontal and Vertical jump straight to -1, 0 or 1 from WASD alone, whereas Unity
            // smooths GetAxis and also maps the arrow keys. An axis name that is not set up gives
            // 0 here, where Unity throws.
            if (name == "Horizontal") return Held(KeyCode.D) - Held(KeyCode.A);
            if (name == "Vertical") return Held(KeyCode.W) - Held(KeyCode.S);
            return axes.TryGetValue(name, out float v) ? v : 0;
        }

        public static void Press(KeyCode key) => held.Add(key);
        public static void Release(KeyCode key) => held.Remove(key);
        public static void SetAxis(string name, float value) => axes[name] = value;

        static float Held(KeyCode key) => held.Contains(key) ? 1 : 0;
        /// <summary>
        /// Fire1 maps to the left mouse button only; Unity's default Fire1 also answers to left
        /// Ctrl.
        /// </summary>
        static KeyCode Button(string name) => name == "Fire1" ? KeyCode.Mouse0 : throw new ArgumentException($"Input Button {name} is not setup.");

        internal static void EndFrame() => last = new HashSet<KeyCode>(held);

        internal static void Clear()
        {
            held.Clear();
            last.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02, so each Engine.Frame adds exactly that to time, whereas Unity measures
        /// real elapsed time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// The context object is ignored; Unity uses it to highlight that object in the editor.
        /// </summary>
        public static void LogError(object message, Object context) => LogError(message);
    }

    public static class Application
    {
        public static bool isPlaying => true;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
    }

    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class TextAreaAttribute : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { }
    public sealed class DisallowMultipleComponent : Attribute { }
    public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
