// Engine stand-in: UnityEngine.GameObject (components, activation with OnEnable/OnDisable, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool keepOnLoad;   // DontDestroyOnLoad (set on the root)
        internal bool template;     // a registered prefab: out of the scene
        internal bool dormant;      // a copy being made by Instantiate: no messages yet
        Transform _transform;
        string _tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            EngineHost.AddObject(this);
        }

        // A copy for Instantiate: it gets its components quietly, then Bring() sends the messages.
        internal GameObject(string name, bool dormantCopy)
        {
            this.name = name;
            dormant = dormantCopy;
            _transform = new Transform();
            Attach(_transform);
            EngineHost.AddObject(this);
        }

        public Transform transform { get { return _transform; } }

        public string tag
        {
            get { return _tag; }
            // This stub stores any string. Unity throws when the tag is not defined in the
            // project's tag list.
            set { _tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        /// <summary>
        /// This stub stores any int. Unity only accepts layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return activeSelfField; } }

        // In play: in the scene, neither a prefab template nor a copy still being made.
        internal bool InPlay
        {
            get { return !destroyed && !template && !dormant; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!InPlay || !activeSelfField) return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool wasActive = activeInHierarchy;
            if (wasActive && !value)
                SendDisable(this);
            activeSelfField = value;
            if (!wasActive && activeInHierarchy)
                SendEnable(this);
        }

        // OnDisable down the hierarchy for everything that was active (and stops their coroutines).
        internal static void SendDisable(GameObject go)
        {
            if (!go.activeSelfField) return;
            foreach (Component c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (mb.awoken && mb.enabledField) mb.SendDisabled();
                EngineHost.StopCoroutines(mb);
            }
            foreach (Transform child in go._transform.children.ToArray())
                SendDisable(child.gameObject);
        }

        // Awake (first time) and OnEnable down the hierarchy for everything now active.
        internal static void SendEnable(GameObject go)
        {
            if (!go.activeSelfField || !go.InPlay) return;
            foreach (Component c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || mb.gameObject != go || !go.activeInHierarchy) continue;
                mb.Enter();
            }
            foreach (Transform child in go._transform.children.ToArray())
                SendEnable(child.gameObject);
        }

        // A copy made by Instantiate comes into the scene.
        internal void Bring()
        {
            SetDormant(this, false);
            if (activeInHierarchy) SendEnable(this);
        }

        internal static void SetDormant(GameObject go, bool value)
        {
            go.dormant = value;
            foreach (Transform child in go._transform.children)
                SetDormant(child.gameObject, value);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        // Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType.IsAbstract)
                return null;
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(_transform)) return _transform;
                var t = (Transform)Activator.CreateInstance(componentType, true);
                t.TakePlaceOf(_transform);
                components[EngineHost.IndexOfRef(components, _transform)] = t;
                _transform.destroyed = true;
                t.owner = this;
                _transform = t;
                return t;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            }
            // Unity refuses a second component of a type marked DisallowMultipleComponent. This
            // stub adds it again without checking.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            var mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy)
                mb.Enter();
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        // This object's, else the first in its active children, depth first.
        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy && InPlay) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in _transform.children)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>
        /// This stub returns components from inactive objects as well. Unity's default
        /// GetComponentInParent returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        // Messages

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        // To every script on this object that has the method (taking no argument, or one that accepts the value).
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                received |= mb.Receive(methodName, value);
            }
            return received;
        }

        // The first active object of that name.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.Objects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }
}
