// Plain stand-in of Unity's API for running the game without the engine: UnityEvent and UnityAction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        sealed class PersistentCall { public Object target; public string method; public object argument; }
        List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>Host-facing: a call configured "in the scene". Instantiate points the target at its copy. On a GameObject
        /// target the GameObject's own method (e.g. SetActive) is called if it has it, else its components get it like SendMessage;
        /// a component target gets the method (public or private) called. A missing argument takes the event's own argument.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
            => persistent.Add(new PersistentCall { target = target, method = methodName, argument = argument });

        protected void InvokePersistent(object dynamicArgument)
        {
            foreach (PersistentCall call in persistent.ToArray())
            {
                if (call.target == null) continue;
                object arg = call.argument ?? dynamicArgument;
                if (call.target is GameObject go)
                {
                    MethodInfo own = Engine.FindMessageMethod(typeof(GameObject), call.method, arg);
                    if (own != null) Engine.Call(go, own, Engine.Arguments(own, arg), call.method);
                    else go.SendMessage(call.method, arg);
                    continue;
                }
                MethodInfo m = Engine.FindMessageMethod(call.target.GetType(), call.method, arg);
                if (m == null) Debug.LogError("Method " + call.method + " not found on " + call.target);
                else Engine.Call(call.target, m, Engine.Arguments(m, arg), call.method);
            }
        }

        protected static void Guard(Action call, object target)
        {
            try { call(); }
            catch (Exception e) { Engine.LogException(e, "listener " + (target?.GetType().Name ?? "?")); }
        }

        /// <summary>For Instantiate: persistent calls copied with remapped targets; runtime listeners are not copied, as in Unity.</summary>
        internal UnityEventBase CloneFor(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = new List<PersistentCall>();
            foreach (PersistentCall c in persistent)
                copy.persistent.Add(new PersistentCall { target = c.target == null ? c.target : map(c.target), method = c.method, argument = c.argument });
            copy.ClearRuntime();
            return copy;
        }
        protected abstract void ClearRuntime();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        /// <summary>Persistent calls, then listeners; an exception in one is logged and the others still run.</summary>
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in calls.ToArray()) Guard(() => call(), call.Target);
        }
        protected override void ClearRuntime() => calls = new List<UnityAction>();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in calls.ToArray()) Guard(() => call(arg0), call.Target);
        }
        protected override void ClearRuntime() => calls = new List<UnityAction<T0>>();
    }
}
