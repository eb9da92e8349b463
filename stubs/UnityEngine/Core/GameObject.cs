// Stand-in for UnityEngine's GameObject, Component, Behaviour, Transform and RectTransform (headless): hierarchy, activation, components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dying;
        internal SceneData scene;
        Transform tr;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            Init(name, typeof(Transform));
        }

        public GameObject(string name, params Type[] components)
        {
            Init(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        GameObject(string name, Type transformType, int bare)
        {
            Init(name, transformType);
        }

        internal static GameObject CreateBare(string name, Type transformType)
        {
            return new GameObject(name, transformType, 0);
        }

        void Init(string name, Type transformType)
        {
            this.name = name;
            scene = EngineHost.SceneForNewObject();
            EngineHost.gameObjects.Add(this);
            tr = (Transform)AttachNew(transformType);
        }

        public Transform transform
        {
            get { return tr; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelfFlag && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); }
        }

        internal bool IsLive
        {
            get { return !destroyed && !dying && scene != EngineHost.assetScene && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
                return;
            activeSelfFlag = value;
            EngineHost.Reconcile(this);
        }

        internal Component AttachNew(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour)
                EngineHost.behaviours.Add((MonoBehaviour)c);
            return c;
        }

        internal void SetScene(SceneData s)
        {
            scene = s;
            foreach (Transform child in tr.children)
                child.gameObject.SetScene(s);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(RectTransform).IsAssignableFrom(componentType))
            {
                if (!(tr is RectTransform))
                    ReplaceTransform(componentType);
                return tr;
            }
            for (Type t = componentType; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (CustomAttributeData a in t.GetCustomAttributesData())
                {
                    if (a.AttributeType.Name != "RequireComponent")
                        continue;
                    foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
                    {
                        Type required = arg.Value as Type;
                        if (required != null && FindComponent(required) == null)
                            AddComponent(required);
                    }
                }
            }
            Component c = AttachNew(componentType);
            if (c is MonoBehaviour)
                EngineHost.ReconcileBehaviour((MonoBehaviour)c);
            return c;
        }

        void ReplaceTransform(Type type)
        {
            Transform old = tr;
            Transform rt = (Transform)Activator.CreateInstance(type, true);
            rt.go = this;
            rt.CopyPose(old);
            rt.parentT = old.parentT;
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children)
                child.parentT = rt;
            if (old.parentT != null)
                old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            components[components.IndexOf(old)] = rt;
            old.destroyed = true;
            tr = rt;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T)
                    return (T)(object)c;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found, false, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive, false);
            return found.ToArray();
        }

        bool Collect<T>(List<T> found, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
                return false;
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                    if (firstOnly)
                        return true;
                }
            }
            foreach (Transform child in tr.children)
                if (child.gameObject.Collect(found, includeInactive, firstOnly))
                    return true;
            return false;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in EngineHost.LiveGameObjects())
                {
                    if (root.tr.parentT != null || root.name != parts[0])
                        continue;
                    Transform t = root.tr;
                    for (int i = 1; i < parts.Length && t != null; i++)
                        t = t.children.Find(c => c.gameObject.name == parts[i]);
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                if (!name.StartsWith("/"))
                {
                    foreach (GameObject go in EngineHost.LiveGameObjects())
                        if (go.activeInHierarchy && EngineHost.PathOf(go).EndsWith("/" + name))
                            return go;
                }
                return null;
            }
            foreach (GameObject go in EngineHost.LiveGameObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go != null ? go.transform : null; }
        }

        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set
            {
                if (go != null)
                    go.name = value;
                else
                    base.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return go != null ? go.GetComponent<T>() : default(T);
        }

        public T GetComponentInChildren<T>()
        {
            return go != null ? go.GetComponentInChildren<T>() : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go != null ? go.GetComponentsInChildren<T>() : new T[0];
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go != null ? go.GetComponentsInChildren<T>(includeInactive) : new T[0];
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (this is MonoBehaviour)
                    EngineHost.ReconcileBehaviour((MonoBehaviour)this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && go != null && go.activeInHierarchy; }
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos = Vector3.zero;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        internal virtual void CopyPose(Transform source)
        {
            localPos = source.localPos;
            localRot = source.localRot;
            localScl = source.localScl;
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT)
                return;
            for (Transform t = p; t != null; t = t.parentT)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot set the parent of " + name + " to itself or a child of it.");
                    return;
                }
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (parentT != null)
                parentT.children.Remove(this);
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
                gameObject.SetScene(p.gameObject.scene);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineHost.Reconcile(gameObject);
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null)
                    t = t.parentT;
                return t;
            }
        }

        /// <summary>
        /// A root transform, one with no parent, is left where it is in this stub. Unity would
        /// instead reorder it among the root objects of its scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentT == null)
                return;
            List<Transform> list = parentT.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        /// <summary>
        /// This is internal here, while Unity's lossyScale is public. It multiplies local scales
        /// axis by axis up the parent chain and ignores rotation, so it agrees with Unity only when
        /// no parent is rotated. SetParent uses it when worldPositionStays is true.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScl;
                for (Transform t = parentT; t != null; t = t.parentT)
                    s = new Vector3(s.x * t.localScl.x, s.y * t.localScl.y, s.z * t.localScl.z);
                return s;
            }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.LocalToWorld(localPos); }
            set { localPos = parentT == null ? value : parentT.WorldToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z), Space.Self);
        }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
        }

        public void Rotate(Vector3 eulers)
        {
            localRot = localRot * Quaternion.Euler(eulers);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
                rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        Vector3 LocalToWorld(Vector3 p)
        {
            Vector3 v = localRot * new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z) + localPos;
            return parentT == null ? v : parentT.LocalToWorld(v);
        }

        Vector3 WorldToLocal(Vector3 p)
        {
            Vector3 v = (parentT == null ? p : parentT.WorldToLocal(p)) - localPos;
            v = Inverse(localRot) * v;
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f)
                return Quaternion.identity;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    /// <summary>
    /// This stub has no anchors, and its pivot is fixed at the centre. anchoredPosition is simply
    /// the x and y of localPosition, and sizeDelta is the whole rect size. In Unity that holds only
    /// when all four anchors meet at one point; with stretched anchors Unity gives other values.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        Vector2 size = new Vector2(100f, 100f);
        static readonly Vector2 pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyPose(Transform source)
        {
            base.CopyPose(source);
            RectTransform rt = source as RectTransform;
            if (rt != null)
                size = rt.size;
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(size.x * pivot.x, size.y * pivot.y); }
            set
            {
                Vector2 offset = value - offsetMin;
                size = size - offset;
                anchoredPosition = anchoredPosition + new Vector2(offset.x * (1f - pivot.x), offset.y * (1f - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(size.x * (1f - pivot.x), size.y * (1f - pivot.y)); }
            set
            {
                Vector2 offset = value - offsetMax;
                size = size + offset;
                anchoredPosition = anchoredPosition + new Vector2(offset.x * pivot.x, offset.y * pivot.y);
            }
        }
    }
}
