// Engine stand-in: UnityEngine.MonoBehaviour (messages by name, Invoke, coroutines) and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The menu name is ignored here; Unity stores it and lists the script under that path in the
    /// editor's Add Component menu.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        bool enableSent;
        internal int guiDepth;  // GUI.depth after its last OnGUI

        public bool useGUILayout { get; set; } = true;

        // Awake the first time, then OnEnable if enabled (the object is active in the hierarchy).
        internal void Enter()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
                if (destroyed || owner == null || !owner.activeInHierarchy) return;
            }
            if (enabledField && !enableSent)
            {
                enableSent = true;
                Call("OnEnable");
            }
        }

        internal void SendDisabled()
        {
            if (!enableSent) return;
            enableSent = false;
            Call("OnDisable");
        }

        // Messages: instance methods of the script's own classes, public or not.

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (methodCache.TryGetValue((type, name), out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                        && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
                }
            }
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        internal static bool HasMessage(Type type, string name)
        {
            foreach (MethodInfo m in Methods(type, name))
                if (m.GetParameters().Length == 0) return true;
            return false;
        }

        // Calls a message without arguments; a message that returns an IEnumerator runs as a coroutine.
        internal bool Call(string name)
        {
            foreach (MethodInfo m in Methods(GetType(), name))
            {
                if (m.GetParameters().Length != 0) continue;
                object result = Run(m, null);
                if (result is IEnumerator && !destroyed)
                    StartCoroutine((IEnumerator)result);
                return true;
            }
            return false;
        }

        // SendMessage: a method taking no argument, or one that accepts the value.
        internal bool Receive(string name, object value)
        {
            MethodInfo[] methods = Methods(GetType(), name);
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    object result = Run(m, new[] { value });
                    if (result is IEnumerator && !destroyed) StartCoroutine((IEnumerator)result);
                    return true;
                }
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    object result = Run(m, null);
                    if (result is IEnumerator && !destroyed) StartCoroutine((IEnumerator)result);
                    return true;
                }
            }
            return false;
        }

        object Run(MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.Report(e.InnerException ?? e);
                return null;
            }
        }

        // Invoke

        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.CancelInvoke(this, methodName);
        }

        // Coroutines: run to their first yield now, then from the frame loop.

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineHost.AddCoroutine(co);
            co.Step();
            return co;
        }
    }

    // Attributes scripts put on their classes and fields (AddComponent honours RequireComponent, Instantiate SerializeField).

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Only one required type can be given here, kept in m_Type0; Unity's attribute also has
        /// constructors taking two or three types, which it keeps in m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped here, whereas Unity keeps it for the editor's Add Component
        /// menu.
        /// </summary>
        public AddComponentMenu(string menuName) { }
    }
}
