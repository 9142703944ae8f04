// Engine stand-in: coroutines and what they yield (YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        // What the coroutine waits for: the frame, the time, the end of a frame, another coroutine.
        int resumeFrame;
        float resumeTime = float.NegativeInfinity;
        bool realtime;
        internal bool atEndOfFrame;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            Root = routine;
            MethodName = methodName;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (done || atEndOfFrame) return false;
                if (waitFor != null && !waitFor.done) return false;
                if (Time.frameCount < resumeFrame) return false;
                return (realtime ? Time.unscaledTime : Time.time) >= resumeTime;
            }
        }

        // Runs the routine up to its next yield.
        internal void Step()
        {
            atEndOfFrame = false;
            waitFor = null;
            resumeTime = float.NegativeInfinity;
            realtime = false;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    done = true;
                    EngineHost.Report(e);
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                if (owner.destroyed || done) { done = true; return; }
                object current = top.Current;
                resumeFrame = Time.frameCount + 1;
                if (current is Coroutine)
                {
                    waitFor = (Coroutine)current;
                    resumeFrame = 0;
                }
                else if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                else if (current is WaitForSeconds)
                {
                    resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                }
                else if (current is WaitForSecondsRealtime)
                {
                    resumeTime = Time.unscaledTime + ((WaitForSecondsRealtime)current).seconds;
                    realtime = true;
                }
                else if (current is WaitForEndOfFrame)
                {
                    atEndOfFrame = true;
                }
                return;
            }
        }
    }
}
