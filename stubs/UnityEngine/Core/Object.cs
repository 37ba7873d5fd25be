// Stand-in for Unity's Object (UnityEngine): name, instance id, fake null, Destroy, Find and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;

        readonly int _id = ++_nextId;
        internal string _name = "";
        internal bool _destroyed;

        // A component's name is its GameObject's name.
        public string name
        {
            get { return this is Component c && c._go is not null ? c._go._name : _name; }
            set
            {
                if (this is Component c && c._go is not null)
                    c._go._name = value;
                else
                    _name = value;
            }
        }

        public int GetInstanceID() { return _id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Unity's fake null: a destroyed Object equals null.
        internal static bool IsNull(Object o) { return o is null || o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        // Takes effect at the end of the frame (or after t seconds of scaled time).
        public static void Destroy(Object obj, float t = 0f) { Engine.QueueDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            // Any object in a hierarchy keeps its whole tree here, because the root is marked.
            // Unity applies DontDestroyOnLoad only to root GameObjects or to components on them,
            // and it warns when given a child.
            GameObject go = target as GameObject ?? (target as Component)?._go;
            if (go is not null)
                go.transform.root._go._dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            // Here and in FindObjectsOfType, only components are searched, so a GameObject type
            // never matches. Unity's search also returns GameObjects and other loaded Objects.
            foreach (Component c in Engine.LiveComponents(false))
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        // Components on active live objects, disabled ones included.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Component c in Engine.LiveComponents(false))
                if (c is T t)
                    found.Add(t);
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, true, position, rotation);
        }

        // Copies the original's whole GameObject (or the asset itself); references into the copied
        // hierarchy are remapped to the copies. Awake/OnEnable run once the copy is complete.
        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?._go;
            if (source is null)
            {
                Object asset = (Object)NewInstance(original.GetType());
                map[original] = asset;
                CopyFields(original, asset, map);
                asset._name = original._name + "(Clone)";
                return asset;
            }

            Engine.BeginDefer();
            try
            {
                var components = new List<Component>();
                GameObject root = CopyTree(source, map, components);
                root._name += "(Clone)";
                root.transform._localPosition = place ? position : source.transform.position;
                root.transform._localRotation = place ? rotation : source.transform.rotation;
                foreach (Component c in components)
                    CopyFields(c, map[c], map);
                foreach (Component c in components)
                    Engine.Sync((Component)map[c]);
                return (Object)map[original];
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> components)
        {
            var go = new GameObject(src._name) { tag = src.tag, layer = src.layer };
            go._activeSelf = src._activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform._localPosition = src.transform._localPosition;
            go.transform._localRotation = src.transform._localRotation;
            ((RectTransform)go.transform).anchoredPosition = ((RectTransform)src.transform).anchoredPosition;
            foreach (Component c in src._components)
            {
                if (c is Transform)
                    continue;
                Component copy = go.AddRaw(c.GetType());
                if (c is Behaviour b)
                    ((Behaviour)copy)._enabled = b._enabled;
                map[c] = copy;
                components.Add(c);
            }
            foreach (Transform child in src.transform._children)
                CopyTree(child._go, map, components).transform.Attach(go.transform);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out object copy) ? copy : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
                return value;
            // Shared references to one plain object stay shared in the copy, and a null field
            // stays null. Without SerializeReference, Unity's serializer gives each field its own
            // copy and fills a null serializable class with a new instance.
            if (!t.IsValueType && map.TryGetValue(value, out object done))
                return done;
            if (value is Array array)
            {
                Array a = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = a;
                for (int i = 0; i < a.Length; i++)
                    a.SetValue(CopyValue(array.GetValue(i), map), i);
                return a;
            }
            if (value is IList list)
            {
                var l = (IList)Activator.CreateInstance(t);
                map[value] = l;
                foreach (object item in list)
                    l.Add(CopyValue(item, map));
                return l;
            }
            if (IsSystemType(t))
                return value;
            // A struct or a [Serializable] class: its serialized fields, copied the same way.
            object obj = NewInstance(t);
            if (!t.IsValueType)
                map[value] = obj;
            CopyFields(value, obj, map);
            return obj;
        }

        static object NewInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static readonly Dictionary<Type, FieldInfo[]> _serialized = new Dictionary<Type, FieldInfo[]>();

        // Unity's rule: public or [SerializeField], not [NonSerialized], static or readonly, of a type it can store.
        // The fields of Object, Component, Behaviour and MonoBehaviour themselves are the engine's own.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (_serialized.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object)
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsStorable(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        list.Add(f);
                }
            }
            return _serialized[type] = list.ToArray();
        }

        static bool IsStorable(Type t)
        {
            // Nested collections such as List<int[]> or List<List<int>> pass this check, though
            // Unity does not serialize a collection inside a collection.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsStorable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsStorable(t.GetGenericArguments()[0]);
            // Every struct is accepted here. Unity stores only primitives, enums, its own structs
            // and structs marked Serializable.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && !IsSystemType(t);
        }

        static bool IsSystemType(Type t)
        {
            return t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."));
        }
    }
}
