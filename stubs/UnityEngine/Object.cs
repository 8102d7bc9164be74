// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). Nothing is drawn; objects keep the values set on them, and the
// lifecycle messages are sent by PlayerLoop as Unity sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object reads as null, as in Unity.
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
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
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Clone(original, null, position);
            (clone as GameObject ?? (clone as Component).gameObject).transform.localRotation = rotation;
            return clone;
        }

        /// <summary>
        /// Copies the object's GameObject with its children and components. References inside the
        /// copied tree point at the copies, UI events start empty, and the copy is woken when active.
        /// </summary>
        private static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            copy.transform.AttachTo(parent);
            if (position.HasValue) copy.transform.position = position.Value;
            PlayerLoop.Activate(copy);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            copy.activeSelfField = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components)
            {
                if (component is Transform) continue;
                var c = (Component)Activator.CreateInstance(component.GetType(), true);
                c.owner = copy;
                copy.components.Add(c);
                map[component] = c;
            }
            foreach (var child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.AttachTo(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (var t = source.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    if (!f.IsPublic && t.Assembly != typeof(Object).Assembly && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(target, CloneValue(f.GetValue(source), map));
                }
            }
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            // The copy gets a new event with no listeners, unlike Unity, whose Instantiate copies
            // the listeners set in the inspector.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CloneValue(item, map));
                return copy;
            }
            // Any other reference is shared between the original and the copy in this stub, such
            // as an instance of a plain serializable class or a dictionary. Unity gives the copy
            // its own instance of a serialized plain class.
            return value;
        }

        public static void Destroy(Object obj)
        {
            PlayerLoop.DestroyLater(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // There is only one scene, so nothing is unloaded.
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every new object gets a RectTransform in this stub, unlike Unity, where a new
            // GameObject gets a plain Transform.
            var t = new RectTransform();
            t.owner = this;
            components.Add(t);
            transform = t;
            PlayerLoop.roots.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get { return activeSelfField && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (!was && activeInHierarchy) PlayerLoop.Activate(this);
            else if (was && !activeInHierarchy) PlayerLoop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the concrete types named by [RequireComponent] first; fields the inspector would show
        /// (arrays, lists, strings, curves) start empty, not null.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (var required in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (!required.type.IsAbstract && GetComponent(required.type) == null) AddComponent(required.type);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            for (var t = type; t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
                    else if (f.FieldType == typeof(AnimationCurve)) f.SetValue(c, new AnimationCurve());
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) PlayerLoop.Awaken(mb);
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T found && !c.destroyed) return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in go.transform.children.ToList()) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            // Activity is not checked here, so components on inactive objects are returned too.
            // Unity's GetComponentInParent without includeInactive passes over inactive objects.
            for (var t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// Finds an active object by name, or by a "Parent/Child" path that ends at it.
        /// </summary>
        public static GameObject Find(string path)
        {
            // The leading slash is trimmed, so "/A/B" matches an active B under an A at any depth.
            // In Unity, a leading slash requires A to be a root.
            string[] names = path.Trim('/').Split('/');
            return PlayerLoop.ActiveObjects().FirstOrDefault(go =>
            {
                var t = go.transform;
                for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                {
                    if (t == null || t.name != names[i]) return false;
                }
                return true;
            });
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb) PlayerLoop.EnabledChanged(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enableSent;

        /// <summary>
        /// Runs the routine at once up to its first yield; an inactive object starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            // Only the parents' positions are added; their rotation and scale are ignored, unlike
            // Unity, which applies the parent's full transform.
            get { return parentField == null ? localPosition : parentField.position + localPosition; }
            set { localPosition = parentField == null ? value : value - parentField.position; }
        }

        public int childCount { get { return children.Count; } }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            AttachTo(newParent);
            if (worldPositionStays) position = world;
            if (!was && gameObject.activeInHierarchy) PlayerLoop.Activate(gameObject);
            else if (was && !gameObject.activeInHierarchy) PlayerLoop.Deactivate(gameObject);
        }

        internal void AttachTo(Transform newParent)
        {
            if (parentField != null) parentField.children.Remove(this);
            else PlayerLoop.roots.Remove(gameObject);
            parentField = newParent;
            if (newParent != null) newParent.children.Add(this);
            else PlayerLoop.roots.Add(gameObject);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parentField == null ? PlayerLoop.roots.IndexOf(gameObject) : parentField.children.IndexOf(this);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            // Anchors and pivot are ignored, so this is just the local x and y. In Unity it is
            // measured from the anchor reference point, and matches localPosition only with
            // centred anchors and pivot.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // The rect is always centred and sized by sizeDelta alone, unlike Unity, where
            // stretched anchors add the parent's size and the pivot shifts the origin.
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, unlike Unity, whose HeaderAttribute keeps it in a header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The tooltip text is dropped, unlike Unity, whose TooltipAttribute keeps it in a tooltip
        /// field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        /// <summary>
        /// Only one type is taken, where Unity's RequireComponent also has constructors for two or
        /// three types.
        /// </summary>
        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}
