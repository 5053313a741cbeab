// Stand-in for the Unity engine (not on these machines and not rebuilt): objects, components,
// transforms and the script lifecycle, only as far as src/ calls them. Host (Host.cs) runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f) => Host.destroyQueue.Add((obj, Time.time + t));

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>())
                .Where(c => c is not Behaviour b || b.enabled).ToArray();

        /// <summary>Clones the whole hierarchy; references inside the clone point at the clone's own objects.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be cloned here: passing a component throws
            // InvalidCastException, unlike Unity, which clones that component's GameObject and
            // returns the copied component.
            var root = Clone(((GameObject)(Object)original).transform, map);
            root.name = original.name + "(Clone)";
            foreach (var clone in map.Values.OfType<Component>().Where(c => c is not Transform))
                for (var type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(clone) is Object o && map.TryGetValue(o, out var mapped)) field.SetValue(clone, mapped);
            root.active = ((GameObject)(Object)original).activeSelf;
            Host.Refresh(root);
            return (T)(Object)root;
        }

        static GameObject Clone(Transform source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name, source is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { active = false };
            map[source.gameObject] = g;
            map[source] = g.transform;
            g.transform.localPosition = source.localPosition;
            g.transform.localRotation = source.localRotation;
            g.transform.localScale = source.localScale;
            if (source is RectTransform r) { var rt = (RectTransform)g.transform; rt.sizeDelta = r.sizeDelta; rt.pivot = r.pivot; }
            foreach (var c in source.gameObject.components.Where(c => c is not Transform))
            {
                // MemberwiseClone copies every field, private or not, and shares lists and other
                // referenced objects between original and clone, unlike Unity, which copies only
                // serialized fields and gives the clone its own lists and serializable class
                // instances.
                var copy = (Component)c.MemberwiseClone();
                copy.OnClone();
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.children)
            {
                var childClone = Clone(child, map);
                childClone.active = child.gameObject.activeSelf;
                childClone.transform.SetParent(g.transform);
            }
            return g;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public Transform transform { get; }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Host.objects.Add(this);
            foreach (var type in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.Refresh(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in required.types.Where(t => !typeof(Transform).IsAssignableFrom(t) && GetComponent(t) == null))
                    AddComponent(t);
            var c = (Component)Activator.CreateInstance(type);
            Serializer.FillDefaults(c, 0);
            Attach(c);
            if (c is MonoBehaviour m) m.Sync();
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        internal virtual void OnClone() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                (this as MonoBehaviour)?.Sync();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, isOn, started;

        internal override void OnClone() => awoken = isOn = started = false;

        /// <summary>Calls Awake, OnEnable and OnDisable as the object's state in the hierarchy changes.</summary>
        internal void Sync()
        {
            if (!destroyed && !awoken && gameObject.activeInHierarchy)
            {
                awoken = true;
                Host.Call(this, "Awake");
            }
            if (!gameObject.activeInHierarchy) Host.routines.RemoveAll(r => r.owner == this);
            bool on = !destroyed && enabled && gameObject.activeInHierarchy;
            if (on == isOn) return;
            isOn = on;
            Host.Call(this, on ? "OnEnable" : "OnDisable");
        }

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var r = new Coroutine { owner = this, routine = routine };
            if (Host.Advance(r)) Host.routines.Add(r);
            return r;
        }

        public void StopCoroutine(Coroutine routine) => Host.routines.Remove(routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool endOfFrame;
        internal int frame;
    }

    public sealed class WaitForEndOfFrame { }

    public enum Space { World }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>
        /// The local position, rotation and scale are kept, so the world position moves with the
        /// new parent, unlike Unity's SetParent, which by default keeps the world position and
        /// changes the local values.
        /// </summary>
        public void SetParent(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            Host.Refresh(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are matched, by exact name, so a path such as a/b finds nothing
        /// here, unlike Unity's Find, which walks such paths.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            // World values are built from the chain of local values, with scales multiplied
            // component by component; under a rotated parent with unequal scale this can differ
            // from Unity, which composes full matrices.
            get => parent is null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent is null ? value : parent.InverseTransformPoint(value);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public void Rotate(Vector3 eulers, Space relativeTo) => rotation = Quaternion.Euler(eulers) * rotation;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    /// <summary>What Unity's serializer does for a new component: serializable fields are never null.</summary>
    static class Serializer
    {
        internal static void FillDefaults(object target, int depth)
        {
            // Only public fields are filled, and nesting stops after four levels here, while Unity
            // also fills private fields marked SerializeField and allows a depth of 10.
            if (depth > 3) return;
            foreach (var field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var type = field.FieldType;
                if (field.GetValue(target) != null || field.IsNotSerialized || field.IsInitOnly) continue;
                if (type == typeof(string)) field.SetValue(target, "");
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(target, Activator.CreateInstance(type));
                else if (type.IsClass && type.IsSerializable && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type)
                         && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    var value = Activator.CreateInstance(type);
                    FillDefaults(value, depth + 1);
                    field.SetValue(target, value);
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) => menuItem = itemName;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] types;
        public RequireComponent(params Type[] types) => this.types = types;
    }
}
