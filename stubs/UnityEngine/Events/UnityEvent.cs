// Stand-in for UnityEngine.Events' UnityEvent and UnityAction (headless): runtime listeners, called in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> m_Calls;

        private List<Delegate> Calls
        {
            get { return m_Calls ?? (m_Calls = new List<Delegate>()); }
        }

        protected void AddCall(Delegate call)
        {
            Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            Calls.RemoveAll(c => c.Equals(call));
        }

        protected Delegate[] PrepareInvoke()
        {
            return Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        // Instantiate copies the listeners as Unity copies a prefab's persistent calls: a target (or an object a lambda
        // captured) inside the copied tree is replaced by its copy.
        internal void CopyCallsTo(UnityEventBase copy, Func<object, object> remap)
        {
            // Unity's Instantiate copies only persistent calls, so listeners added with
            // AddListener are missing from the copy there; this stub carries them over.
            foreach (Delegate call in Calls)
            {
                object target = Retarget(call.Target, remap, 0);
                copy.AddCall(target == call.Target ? call : Delegate.CreateDelegate(call.GetType(), target, call.Method));
            }
        }

        static object Retarget(object target, Func<object, object> remap, int depth)
        {
            if (target is Object)
                return remap(target);
            if (target == null || depth > 4 || !target.GetType().IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
                return target;
            object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(target.GetType());
            foreach (System.Reflection.FieldInfo f in target.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                f.SetValue(copy, Retarget(f.GetValue(target), remap, depth + 1));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in PrepareInvoke())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareInvoke())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
