// Stand-in for UnityEngine's Object, ScriptableObject and TextAsset (headless): fake null, Instantiate (deep copy), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal static int nextId;
        internal int instanceId;
        internal bool destroyed;
        string objectName = "";

        public Object()
        {
            instanceId = ++nextId;
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
                return false;
            return this == o;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                EngineHost.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (IsNull(go))
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetScene(EngineHost.ddolScene);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T)
                    return (T)(Object)go;
                foreach (Component c in go.components)
                    if (c is T)
                        return (T)(Object)c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T)
                    found.Add((T)(Object)go);
                foreach (Component c in go.components)
                    if (c is T)
                        found.Add((T)(Object)c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return DoInstantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return DoInstantiate(original, parent, true, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return DoInstantiate(original, null, false, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return DoInstantiate(original, parent, true, true, position, rotation);
        }

        static T DoInstantiate<T>(T original, Transform parent, bool hasParent, bool setPose, Vector3 position, Quaternion rotation) where T : Object
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component)
                source = ((Component)(Object)original).gameObject;
            if (source == null)
                return (T)Cloner.CloneAsset(original);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            EngineHost.wakeSuspended++;
            try
            {
                copy = Cloner.CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                if (hasParent && parent != null)
                    copy.transform.SetParent(parent, false);
                if (setPose)
                {
                    copy.transform.position = position;
                    copy.transform.rotation = rotation;
                }
            }
            finally
            {
                EngineHost.wakeSuspended--;
            }
            EngineHost.Reconcile(copy);
            return (T)map[original];
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Cloner.CreateRaw(type);
            Awaken(so);
            return so;
        }

        internal static void Awaken(ScriptableObject so)
        {
            EngineHost.CallMessage(so, "Awake");
            EngineHost.CallMessage(so, "OnEnable");
        }
    }

    // Stand-in for UnityEngine.TextAsset: the text and bytes of a file under Resources.
    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
            text = System.Text.Encoding.UTF8.GetString(bytes);
        }

        public string text { get; private set; }
        public byte[] bytes { get; private set; }
    }

    // Unity's serialization rules, used by Instantiate and by Resources' JSON loading.
    internal static class Cloner
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static object CreateRaw(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            foreach (ConstructorInfo ctor in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] ps = ctor.GetParameters();
                bool ints = true;
                foreach (ParameterInfo p in ps)
                    ints &= p.ParameterType == typeof(int);
                if (ints)
                {
                    object[] args = new object[ps.Length];
                    for (int i = 0; i < args.Length; i++)
                        args[i] = 1;
                    return ctor.Invoke(args);
                }
            }
            object o = RuntimeHelpers.GetUninitializedObject(type);
            if (o is Object)
                ((Object)o).instanceId = ++Object.nextId;
            return o;
        }

        static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object) || t == typeof(ValueType);
        }

        internal static bool HasSerializeField(FieldInfo f)
        {
            foreach (object a in f.GetCustomAttributes(false))
                if (a.GetType().Name == "SerializeField")
                    return true;
            return false;
        }

        // Fields Unity would serialize: public or [SerializeField] (every field for the stand-ins' own types), not static/readonly/[NonSerialized].
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] cached;
            if (fieldCache.TryGetValue(type, out cached))
                return cached;
            List<FieldInfo> list = new List<FieldInfo>();
            HashSet<string> names = new HashSet<string>();
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializableType(f.FieldType))
                        continue;
                    if (!f.IsPublic && !HasSerializeField(f) && t.Assembly != stubs)
                        continue;
                    if (names.Add(f.Name))
                        list.Add(f);
                }
            }
            cached = list.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == stubs))
                return true;
            if (typeof(YieldInstruction).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer || t == typeof(object))
                return false;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsElementType(t.GetGenericArguments()[0]);
            // Any other generic class or struct counts as not serializable in this stub, while
            // recent Unity versions serialize a field whose type is a concrete generic
            // [Serializable] class.
            if (t.Assembly == typeof(object).Assembly || t.IsGenericType)
                return false;
            if (t.Assembly == stubs && t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro")))
                return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsElementType(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null field of a plain [Serializable] class stays null in the copy here, while
            // Unity's serializer never keeps such a field null and gives the clone a new default
            // instance.
            if (value == null)
                return null;
            Type t = value.GetType();
            if (value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
                return value;
            if (t.IsValueType && t.Assembly == stubs)
                return value;
            // An array, list or class value reached at depth 9 or more comes out null, for example
            // a class nested nine levels below a component's field. Primitives, strings, enums,
            // UnityEngine objects and stub structs return earlier, so they are copied at any
            // depth. Unity's serializer instead stops at ten levels and logs a warning.
            if (depth > 8)
                return null;
            if (t.IsArray)
            {
                Array a = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            // The copy takes the value's own runtime class, so a subclass instance held in a field
            // declared as its base class stays a subclass here. Without [SerializeReference],
            // Unity's serializer stores such a field by its declared type only.
            object result = t.IsValueType ? Activator.CreateInstance(t) : CreateRaw(t);
            CopyFields(value, result, map, depth + 1);
            if (value is Events.UnityEventBase)
                ((Events.UnityEventBase)value).CopyCallsTo((Events.UnityEventBase)result, o => o != null && map.ContainsKey(o) ? map[o] : o);
            return result;
        }

        internal static Object CloneAsset(Object original)
        {
            ScriptableObject so = original as ScriptableObject;
            if (so != null)
            {
                ScriptableObject copy = (ScriptableObject)CreateRaw(original.GetType());
                Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                ScriptableObject.Awaken(copy);
                return copy;
            }
            // Any other asset, such as a TextAsset, is copied memberwise, so its reference fields
            // (TextAsset's byte array among them) are shared by the original and the clone. No
            // Awake or OnEnable runs for it, unlike Unity, where the clone holds its own copy of
            // the data.
            Object clone = original.ShallowCopy();
            clone.instanceId = ++Object.nextId;
            clone.name = original.name + "(Clone)";
            return clone;
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CloneObjects(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                if (p.Key is Transform)
                    ((Transform)p.Value).CopyPose((Transform)p.Key);
                else
                {
                    CopyFields(p.Key, p.Value, map, 0);
                    if (p.Key is Behaviour)
                        ((Behaviour)p.Value).enabledFlag = ((Behaviour)p.Key).enabledFlag;
                }
            }
            return copy;
        }

        static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = GameObject.CreateBare(source.name, source.transform.GetType());
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
            if (parent != null)
            {
                copy.transform.parentT = parent;
                parent.children.Add(copy.transform);
                copy.scene = parent.gameObject.scene;
            }
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component cc = copy.AttachNew(c.GetType());
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.children)
                CloneObjects(child.gameObject, copy.transform, map, pairs);
            return copy;
        }
    }
}
