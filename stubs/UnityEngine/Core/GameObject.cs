// Stand-in for Unity's UnityEngine.GameObject and Component (engine not available headless): the hierarchy of
// components, SetActive with OnEnable/OnDisable, GetComponent(s)/InChildren/InParent, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keptOnLoad;
        internal bool isAsset;
        readonly Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] types) : this(name, false)
        {
            foreach (Type t in types) AddComponent(t);
        }
        internal GameObject(string name, bool raw)
        {
            this.name = name;
            isAsset = Engine.buildingAssets;
            transformValue = (Transform)AddComponentRaw(typeof(RectTransform)); // every object gets a RectTransform, so UI lookups find one
            if (!raw) Engine.Register(this);
        }

        public Transform transform { get { return components.Count > 0 && components[0] is Transform t ? t : transformValue; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any value is kept, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// This always gives the active scene, so an object kept across loads reports it too,
        /// unlike Unity, which moves such objects into a separate DontDestroyOnLoad scene.
        /// </summary>
        public UnityEngine.SceneManagement.Scene scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene(); } }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            if (before != activeInHierarchy) Engine.ActivationChanged(this, activeInHierarchy);
        }

        internal Component AddComponentRaw(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) && components.Count > 0 && type.IsInstanceOfType(components[0])) return components[0];
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectValue = this;
            if (c is Transform t && components.Count > 0 && components[0] is Transform old)
            {
                components[0] = t;
                foreach (Transform child in old.children.ToList()) child.SetParentRaw(t);
                if (old.parent != null) t.SetParentRaw(old.parent);
                old.SetParentRaw(null);
                t.CopyPlacement(old);
                return t;
            }
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c = AddComponentRaw(type);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return Descendants(false).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public Component[] GetComponentsInChildren(Type type) { return Descendants(false).SelectMany(g => g.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed)).ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Descendants(includeInactive)) yield return g;
        }

        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour mb) mb.CallByName(methodName, null);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--) { t = t.parent; match = t != null && t.name == path[i]; }
                if (match) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;
        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue.transform; } }
        public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { gameObjectValue.GetComponents(results); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return gameObjectValue.GetComponentsInChildren(type); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject != null && gameObject.activeInHierarchy && !gameObject.isAsset) Engine.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
    }
}
