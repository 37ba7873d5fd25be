// Stand-in for Unity's GameObject, PrimitiveType and SendMessageOptions (UnityEngine): hierarchy, components, messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _prefab;        // an asset made by Engine.Prefab or Resources.Register
        internal bool _dontDestroy;   // kept across scene loads
        readonly Transform _transform;

        public GameObject(string name)
        {
            _name = name;
            // Every object gets a RectTransform here; in Unity a new GameObject has a plain
            // Transform.
            _transform = new RectTransform();
            _transform._go = this;
            _components.Add(_transform);
            Engine._objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted, and the tag searches below just find nothing for an unknown tag;
        /// Unity throws when a tag that is not defined in the project is set or searched for.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (_transform._parent is null || _transform._parent._go.activeInHierarchy); }
        }

        // Part of a prefab: never gets lifecycle calls and is not found by the Find functions.
        internal bool IsPrefab
        {
            get
            {
                for (Transform t = _transform; t is not null; t = t._parent)
                    if (t._go._prefab)
                        return true;
                return false;
            }
        }

        internal bool IsLive { get { return !_destroyed && !IsPrefab; } }

        // OnEnable/OnDisable down the hierarchy; Awake the first time a component becomes active.
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            Engine.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = AddRaw(componentType);
            Engine.Sync(c);
            return c;
        }

        internal Component AddRaw(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._go = this;
            _components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in _components)
                if (c is T t)
                    found.Add(t);
            return found.ToArray();
        }

        // Self first, then depth-first in child order.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            // With includeInactive false, an inactive object called on is still searched here;
            // Unity's GetComponentInChildren then returns only components found on active objects,
            // so it skips that object.
            var found = new List<T>();
            Collect(this, includeInactive, found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found, false);
            return found.ToArray();
        }

        // The object called on is always searched (its window may still be hidden); below it, inactive
        // children are skipped unless includeInactive.
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found, bool first)
        {
            foreach (Component c in go._components)
            {
                if (c is T t)
                {
                    found.Add(t);
                    if (first)
                        return;
                }
            }
            foreach (Transform child in go._transform._children)
            {
                if (!includeInactive && !child._go._activeSelf)
                    continue;
                Collect(child._go, includeInactive, found, first);
                if (first && found.Count > 0)
                    return;
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t is not null; t = t._parent)
            {
                T c = t._go.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        // Calls the method of that name (any access, inherited too) on every MonoBehaviour here, with the value
        // when the method takes one argument.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in _components.ToArray())
            {
                if (c is not MonoBehaviour mb || mb._destroyed)
                    continue;
                foreach (MethodInfo m in Engine.FindReceivers(mb.GetType(), methodName))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
                        Engine.Call(mb, m, new[] { value });
                    else if (ps.Length == 0)
                        Engine.Call(mb, m, null);
                    else
                        continue;
                    received = true;
                    break;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active live objects only; name is a name or a path ("Canvas/Panel", "/Root").
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.ActiveObjects())
            {
                Transform t = go._transform;
                int i = parts.Length - 1;
                while (i >= 0 && t is not null && t._go._name == parts[i])
                {
                    t = t._parent;
                    i--;
                }
                if (i < 0 && (!name.StartsWith("/") || t is null))
                    return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.ActiveObjects())
                if (go.tag == tag)
                    return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in Engine.ActiveObjects())
                if (go.tag == tag)
                    found.Add(go);
            return found.ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Only a cube gets a collider, and no MeshFilter is added; Unity gives every primitive
            // a MeshFilter and a collider of its shape.
            if (type == PrimitiveType.Cube)
                go.AddComponent<BoxCollider>();
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
