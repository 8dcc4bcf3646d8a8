// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with persistent (editor-wired) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // One editor-wired call: a method (an index into s_Methods, so that Instantiate's field copy can carry it) on the
        // target, with a fixed argument or, when fixedArgs is empty and the method takes some, the event's own arguments.
        sealed class PersistentCall
        {
            public Object target;
            public int method;
            public object[] fixedArgs;
        }

        static readonly List<MethodInfo> s_Methods = new List<MethodInfo>();

        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_Calls;

        List<Delegate> calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        // The types the event passes to its listeners (none for UnityEvent).
        protected virtual Type[] argumentTypes { get { return Type.EmptyTypes; } }

        protected void AddCall(Delegate call) { if (call != null) calls.Add(call); }
        protected void RemoveCall(Delegate call) { calls.RemoveAll(d => d.Equals(call)); }
        public void RemoveAllListeners() { calls.Clear(); }
        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }

        /// <summary>
        /// Adds an editor-wired call (used by the prefab loader). argument null: a method without parameters, or one
        /// taking the event's own arguments; otherwise a one-parameter method, the argument converted to its type.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            if (ReferenceEquals(target, null)) throw new ArgumentNullException(nameof(target), "No target for persistent call " + methodName);
            Type[] eventArgs = argumentTypes;
            MethodInfo found = null, dynamicMatch = null;
            object[] fixedArgs = new object[0];
            for (Type t = target.GetType(); t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (argument == null && ps.Length == 0) { found = m; break; }
                    if (argument == null && dynamicMatch == null && ps.Length == eventArgs.Length && ps.Length > 0)
                    {
                        bool ok = true;
                        for (int i = 0; i < ps.Length; i++) ok &= ps[i].ParameterType.IsAssignableFrom(eventArgs[i]);
                        if (ok) dynamicMatch = m;
                    }
                    if (argument != null && ps.Length == 1 && TryConvert(argument, ps[0].ParameterType, out object value))
                    {
                        found = m;
                        fixedArgs = new[] { value };
                        break;
                    }
                }
            }
            found = found ?? dynamicMatch;
            if (found == null)
                throw new ArgumentException("No method " + methodName + " taking " + (argument == null ? "no argument" : argument.GetType().Name) + " on " + target.GetType().FullName);
            lock (s_Methods)
            {
                int index = s_Methods.IndexOf(found);
                if (index < 0) { index = s_Methods.Count; s_Methods.Add(found); }
                m_PersistentCalls.Add(new PersistentCall { target = target, method = index, fixedArgs = fixedArgs });
            }
        }

        /// <summary>Copies the persistent calls of another event, their targets mapped (Instantiate keeps editor wiring, not runtime listeners).</summary>
        internal void CopyPersistentCalls(UnityEventBase source, Func<Object, Object> remap)
        {
            m_PersistentCalls = new List<PersistentCall>();
            foreach (PersistentCall c in source.m_PersistentCalls)
            {
                var args = (object[])c.fixedArgs.Clone();
                for (int i = 0; i < args.Length; i++) if (args[i] is Object o && remap != null) args[i] = remap(o);
                m_PersistentCalls.Add(new PersistentCall { target = remap != null ? remap(c.target) : c.target, method = c.method, fixedArgs = args });
            }
        }

        static bool TryConvert(object arg, Type type, out object value)
        {
            value = null;
            try
            {
                if (type.IsInstanceOfType(arg)) value = arg;
                else if (arg is GameObject go && typeof(Component).IsAssignableFrom(type)) value = go.GetComponent(type);
                else if (arg is Component c && type == typeof(GameObject)) value = c.gameObject;
                else if (arg is Component c2 && typeof(Component).IsAssignableFrom(type)) value = c2.GetComponent(type);
                else if (type.IsEnum) value = arg is string s ? Enum.Parse(type, s) : Enum.ToObject(type, Convert.ToInt64(arg, CultureInfo.InvariantCulture));
                else if (arg is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) value = Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return false;
            }
            return value != null;
        }

        /// <summary>Runs the persistent calls and returns the runtime listeners as they were when the invoke began.</summary>
        protected Delegate[] InvokePersistent(object[] eventArgs)
        {
            Delegate[] runtime = calls.ToArray();
            foreach (PersistentCall c in m_PersistentCalls.ToArray())
            {
                if (c.target == null) continue;   // a destroyed target is skipped, as in Unity
                MethodInfo method;
                lock (s_Methods) method = s_Methods[c.method];
                object[] args = c.fixedArgs.Length == 0 && method.GetParameters().Length > 0 ? eventArgs : c.fixedArgs;
                try
                {
                    method.Invoke(c.target, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            return runtime;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke()
        {
            foreach (Delegate d in InvokePersistent(new object[0])) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        protected override Type[] argumentTypes { get { return new[] { typeof(T0) }; } }
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in InvokePersistent(new object[] { arg0 })) ((UnityAction<T0>)d)(arg0);
        }
    }
}
