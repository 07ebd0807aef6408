// Plain stand-in of Unity's API for running the game without the engine: coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Resumes once this much scaled time has passed (at the earliest on the next frame).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes at the end of the current frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Resumes once keepWaiting is false (checked each frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone is kept; Unity's AsyncOperation also carries progress, allowSceneActivation,
        /// priority and a completed event.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool endOfFrame, done;
    }

    static class Coroutines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: routine is null"); return null; }
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine, methodName = name };
            co.stack.Push(routine);
            all.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
        static void Step(Coroutine co)
        {
            while (true)
            {
                bool more;
                try { more = co.stack.Peek().MoveNext(); }
                catch (Exception e)
                {
                    Engine.LogException(e, co.owner.GetType().Name + " coroutine " + (co.methodName ?? co.root.GetType().Name));
                    Finish(co);
                    return;
                }
                if (co.done) return;   // stopped from inside the step
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;           // a nested IEnumerator ended: its caller goes on at once
                }
                object yielded = co.stack.Peek().Current;
                co.waitFor = null; co.resumeAt = 0; co.endOfFrame = false;
                co.resumeFrame = Time.frameCount + 1;
                switch (yielded)
                {
                    case WaitForSeconds w: co.resumeAt = Time.timeD + w.seconds; break;
                    case WaitForEndOfFrame _:
                        co.endOfFrame = true;
                        co.resumeFrame = Engine.inFrame && !Engine.pastEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                        break;
                    case Coroutine c: if (!c.done) { co.waitFor = c; co.resumeFrame = Time.frameCount; } break;
                    case CustomYieldInstruction _: co.waitFor = yielded; break;
                    case AsyncOperation _: co.waitFor = yielded; break;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine w in all.ToArray())
                if (!w.done && w.waitFor == co) { w.waitFor = null; Step(w); }
        }

        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in all.ToArray())
            {
                if (co.done || co.endOfFrame != endOfFrame || Time.frameCount < co.resumeFrame) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                bool ready = co.waitFor switch
                {
                    Coroutine c => c.done,
                    CustomYieldInstruction y => !y.keepWaiting,
                    AsyncOperation op => op.isDone,
                    _ => Time.timeD + 1e-6 >= co.resumeAt,
                };
                if (ready) Step(co);
            }
        }

        internal static void Stop(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in all) if (co.owner == (object)mb && !co.done && which(co)) co.done = true;
        }

        internal static void Prune() => all.RemoveAll(c => c.done);
        internal static void Clear() => all.Clear();
    }
}
