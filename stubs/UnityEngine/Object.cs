// Engine stand-in: UnityEngine.Object (null rules, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return (name ?? "") + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null)) return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public int GetInstanceID()
        {
            // The ID here is the object's identity hash code, so two live objects can get the same
            // value, whereas Unity gives each live object its own distinct instance ID.
            return GetHashCode();
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // Instantiate

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, null);
        }

        // A GameObject (or a component's GameObject) is copied with its components and children; the copy
        // is a root in the scene and gets Awake/OnEnable as it comes in.
        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component)
                source = ((Component)original).gameObject;
            if (source == null)
                return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneHierarchy(source, map);
            foreach (var pair in map)
            {
                var src = pair.Key as Component;
                if (src != null)
                    CopyFields(src, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.localPosition = position.Value;
                copy.transform.localRotation = rotation.Value;
            }
            copy.Bring();
            return original is Component ? map[original] as Object : copy;
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, true);
            copy.activeSelfField = source.activeSelfField;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            Transform st = source.transform;
            if (st.GetType() != typeof(Transform)) copy.AddComponent(st.GetType());
            Transform ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || IsNull(c)) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour) ((Behaviour)cc).enabledField = ((Behaviour)c).enabledField;
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children.ToArray())
            {
                if (IsNull(child)) continue;
                GameObject cc = CloneHierarchy(child.gameObject, map);
                cc.transform.AttachTo(ct);
            }
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
            copy.destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Fields declared by the object model itself (links to the GameObject, life-cycle flags) are not copied.
        static readonly HashSet<Type> ModelTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject)
        };

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all = false, int depth = 0)
        {
            for (Type type = src.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                if (ModelTypes.Contains(type) && !all) continue;
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Like Unity: a script's serialized fields are copied (public ones, and private ones marked
                    // [SerializeField]); the engine's own holders keep everything they hold.
                    if (!engineType && !all)
                    {
                        if (f.IsNotSerialized || f.IsInitOnly) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map, depth));
                }
            }
        }

        // References to the copied objects point at their copies; arrays, lists and the script's own
        // [Serializable] classes are copied as Unity's serialization would, other values are shared.
        static object Remap(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            // Past depth 7 a nested value is handed back as is, so the copy shares it with the
            // original; Unity copies a [Serializable] class by value and never shares its instance
            // between original and copy.
            if (value is Object || value is string || depth > 7) return value;
            if (value is Array)
            {
                var arr = (Array)value;
                if (arr.Rank != 1) return value;
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)value;
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in list) copy.Add(Remap(item, map, depth + 1));
                return copy;
            }
            if (vt.IsClass && vt.IsSerializable && !typeof(Delegate).IsAssignableFrom(vt)
                && vt.Assembly != typeof(object).Assembly && vt.Assembly != typeof(Object).Assembly)
            {
                object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(vt, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
                CopyFields(value, copy, map, false, depth + 1);
                return copy;
            }
            // A Dictionary, a HashSet or a class without [Serializable] reaches this line and is
            // shared by original and copy; Unity does not serialize such fields, so its copy keeps
            // whatever the field initializer or constructor produced.
            return value;
        }

        // Destroy: at the end of the frame.

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            EngineHost.ScheduleDestroy(obj);
        }

        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        // Find

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in EngineHost.FindAll(typeof(T)))
                return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in EngineHost.FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (Object o in EngineHost.FindAll(type)) list.Add(o);
            return list.ToArray();
        }
    }
}
