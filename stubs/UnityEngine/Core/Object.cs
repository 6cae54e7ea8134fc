// Stand-in for Unity's UnityEngine.Object (engine not available headless): names, Unity's fake null,
// Instantiate (a deep clone of a GameObject with references remapped into the clone), Destroy at the end of the
// frame, DontDestroyOnLoad and FindObjectOfType over the live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) Engine.DestroyLater(obj, Time.time + t);
            else Engine.DestroyAtEndOfFrame(obj);
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child object this marks its root, so the whole hierarchy survives loads; Unity
            // applies DontDestroyOnLoad only to root objects and logs a warning for others.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = (T)Instantiate((Object)original, parent, false, true, position, rotation);
            return clone;
        }
        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            return Instantiate(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity);
        }

        static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool place, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)new Cloner(new Dictionary<object, object>()).CloneObject(original, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject clone = CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            var cloner = new Cloner(map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) cloner.CopyFields(c, (Component)pair.Value);
            foreach (var pair in map.ToList())
                if (pair.Key is Transform t) cloner.CopyFields(t, (Transform)pair.Value);
            // Position and rotation are stored as local values before parenting with
            // worldPositionStays false, so they end up relative to the parent; Unity's Instantiate
            // with a parent treats them as world values.
            if (place) { clone.transform.localPosition = position; clone.transform.localRotation = rotation; }
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            Engine.Awaken(clone);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true);
            go.activeSelfValue = source.activeSelf;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = go.AddComponentRaw(c.GetType());
            foreach (Transform child in source.transform.children)
                CloneHierarchy(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        // Copies what Unity's serializer would: objects inside the clone are remapped, other engine objects shared,
        // collections and plain serializable classes copied, delegates (runtime listeners) left out.
        internal class Cloner
        {
            readonly Dictionary<object, object> map;
            public Cloner(Dictionary<object, object> map) { this.map = map; }

            public void CopyFields(object from, object to)
            {
                for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!Serialized(f)) continue;
                        f.SetValue(to, Clone(f.GetValue(from)));
                    }
            }

            static bool Serialized(FieldInfo f)
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
                if ((f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
                // Public or SerializeField fields pass this check even when readonly or of a plain
                // class without Serializable, and Clone then deep-copies them; Unity's serializer
                // skips such fields, so its clone keeps their initial values.
                return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
            }

            public object Clone(object value)
            {
                if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
                if (value is Delegate) return null;
                if (map.TryGetValue(value, out object mapped)) return mapped;
                if (value is Object) return value;
                Type type = value.GetType();
                if (type.IsValueType) return value;
                if (value is Array array)
                {
                    Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                    map[value] = copy;
                    for (int i = 0; i < array.Length; i++) copy.SetValue(Clone(array.GetValue(i)), i);
                    return copy;
                }
                if (value is IList list && type.IsGenericType)
                {
                    var copy = (IList)Activator.CreateInstance(type);
                    map[value] = copy;
                    if (!typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0]))
                        foreach (object item in list) copy.Add(Clone(item));
                    return copy;
                }
                if (value is IDictionary dict)
                {
                    var copy = (IDictionary)Activator.CreateInstance(type);
                    map[value] = copy;
                    foreach (DictionaryEntry e in dict) copy[e.Key] = e.Value;
                    return copy;
                }
                return CloneObject(value, false);
            }

            public object CloneObject(object value, bool asset)
            {
                Type type = value.GetType();
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return value;
                object copy = Activator.CreateInstance(type, true);
                map[value] = copy;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && f.Name != "destroyed" && !(t == typeof(Object) && f.Name == "id"))
                            f.SetValue(copy, asset ? f.GetValue(value) : Clone(f.GetValue(value)));
                return copy;
            }
        }
    }
}
