// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners (AddListener) and the
// persistent calls that a scene sets on a control (the host adds them as the editor would). A copy
// made by Instantiate points its persistent calls at the copied objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object target;
            public string method;
            public object[] args;
        }

        List<PersistentCall> calls = new List<PersistentCall>();

        /// <summary>A call set in the scene: the target's public method, with fixed arguments or the event's own.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args)
        {
            calls.Add(new PersistentCall { target = target, method = method, args = args });
        }

        protected void InvokePersistent(params object[] eventArgs)
        {
            foreach (var call in calls.ToList())
            {
                var args = call.args.Length > 0 ? call.args : eventArgs;
                // A method is found by name and argument count among the target's public instance
                // methods, and failing that as a parameterless method of that name. Unity stores
                // each persistent call's argument type and binds that exact method.
                var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == call.method && m.GetParameters().Length == args.Length)
                    ?? call.target.GetType().GetMethod(call.method, Type.EmptyTypes);
                if (method == null)
                {
                    Debug.LogError("Missing method " + call.method + " on " + call.target.name);
                    continue;
                }
                var pass = method.GetParameters().Length == 0 ? null : args;
                Engine.Run(() => method.Invoke(call.target, pass));
            }
        }

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var c in calls)
                copy.calls.Add(new PersistentCall { target = (Object)Engine.CopyValue(c.target, map), method = c.method, args = (object[])Engine.CopyValue(c.args, map) });
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        event UnityAction listeners;
        public void AddListener(UnityAction call) { listeners += call; }
        public void RemoveListener(UnityAction call) { listeners -= call; }

        public void Invoke()
        {
            InvokePersistent();
            if (listeners != null) Engine.Run(() => listeners());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        event UnityAction<T0> listeners;
        public void AddListener(UnityAction<T0> call) { listeners += call; }
        public void RemoveListener(UnityAction<T0> call) { listeners -= call; }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            if (listeners != null) Engine.Run(() => listeners(arg0));
        }
    }
}
