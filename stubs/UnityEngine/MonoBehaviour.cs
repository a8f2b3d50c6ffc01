// Stand-in for Unity's MonoBehaviour and its coroutines (StartCoroutine by name or IEnumerator,
// WaitForSeconds in game time, yield return null, StopAllCoroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, value == null ? null : new[] { value }));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines) c.done = true;
            coroutines.Clear();
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object waitFor;
        float until;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get
            {
                if (done || Engine.FrameCount <= frame) return false;
                var inner = waitFor as Coroutine;
                return inner != null ? inner.done : Time.time >= until;
            }
        }

        internal void Advance()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                done = true;
            }
            if (done)
            {
                owner.coroutines.Remove(this);
                return;
            }
            waitFor = routine.Current;
            frame = Engine.FrameCount;
            var wait = waitFor as WaitForSeconds;
            until = wait != null ? Time.time + wait.seconds : 0f;
        }

        internal static void RunReady()
        {
            // A coroutine whose object is inactive is skipped here but not removed, so it stays in
            // the list, whereas Unity stops a behaviour's coroutines when its object is
            // deactivated.
            foreach (var mb in Engine.Behaviours(false).ToList())
                foreach (var c in mb.coroutines.ToList())
                    if (c.Ready && mb.gameObject.activeInHierarchy) c.Advance();
        }
    }
}
