// Stand-in for the Unity engine (UnityEngine): objects and their components, the transform
// hierarchy, and the MonoBehaviour messages and coroutines that PlayerLoop drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Clones the original's whole GameObject hierarchy; fields that point inside it point at
        /// the clones. Awake then runs on the clones.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            // The worldPositionStays argument is ignored here, unlike Unity; each position is
            // copied unchanged.
            GameObject clone = GameObject.CloneTree(source, parent == null ? null : parent.gameObject, map);
            foreach (var pair in map)
                if (pair.Key is Component from) Component.CopyFields(from, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.AwakeTree();
            return (T)map[original];
        }

        /// <summary>
        /// Only a GameObject can be passed here; a component throws an InvalidCastException, unlike
        /// Unity, which destroys just that component.
        /// </summary>
        public static void Destroy(Object obj) => PlayerLoop.destroyQueue.Add((GameObject)obj);

        /// <summary>
        /// A component here throws an InvalidCastException, unlike Unity, which keeps its object's
        /// whole hierarchy.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).dontDestroyOnLoad = true;

        /// <summary>The live components of type T on active objects.</summary>
        public static T[] FindObjectsOfType<T>() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        public string tag = "Untagged";
        internal bool active = true, dontDestroyOnLoad;
        internal GameObject parent;
        internal readonly List<GameObject> children = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            // Every object's first component is a RectTransform here, where Unity gives a plain
            // GameObject a Transform.
            Add(typeof(RectTransform));
            all.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && !destroyed && (parent == null || parent.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only Awake is sent on activation here; Unity also sends OnEnable and OnDisable.
            active = value;
            AwakeTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = Add(type);
            AwakeSelf();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        // A component is made as Unity makes it: through its parameterless constructor where it has
        // one, else without running a constructor at all.
        internal Component Add(Type type)
        {
            bool plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
            var component = (Component)(plain ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal void SetParent(GameObject value)
        {
            parent?.children.Remove(this);
            parent = value;
            value?.children.Add(this);
        }

        internal void AwakeSelf()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.awoken || PlayerLoop.building || !activeInHierarchy) continue;
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
        }

        internal void AwakeTree()
        {
            AwakeSelf();
            foreach (GameObject child in children.ToList()) child.AwakeTree();
        }

        internal static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { tag = source.tag, active = source.active };
            clone.SetParent(parent);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.components.Skip(1)) map[component] = clone.Add(component.GetType());
            foreach (GameObject child in source.children) CloneTree(child, clone, map);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Every instance field below MonoBehaviour or Component is copied, private
            // unserialized ones too, unlike Unity, which copies serialized fields only.
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object value = field.GetValue(from);
                    field.SetValue(to, value is Object o && map.TryGetValue(o, out Object inside) ? inside : value);
                }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this to false stops none of the messages the player loop sends here, unlike
        /// Unity, which skips Start and Update of a disabled behaviour.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;
        internal List<Routine> routines;

        /// <summary>Calls the message method of that name, private ones too, if the type has one.</summary>
        internal void Send(string message)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null) PlayerLoop.Guard(() => method.Invoke(this, null));
        }

        /// <summary>Runs the routine to its first yield now; PlayerLoop resumes it later.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var running = new Routine { body = routine };
            if (running.Advance()) (routines ??= new List<Routine>()).Add(running);
        }
    }

    internal class Routine
    {
        internal IEnumerator body;
        internal float resumeAt;
        internal int frame;

        internal bool Advance()
        {
            bool more = false;
            PlayerLoop.Guard(() => more = body.MoveNext());
            resumeAt = PlayerLoop.time + (body.Current is WaitForSeconds wait ? wait.seconds : 0);
            frame = PlayerLoop.frame;
            return more;
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => gameObject.parent?.transform;
            set => gameObject.SetParent(value?.gameObject);
        }

        public IEnumerator GetEnumerator() => gameObject.children.Select(c => c.transform).ToList().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }
}
