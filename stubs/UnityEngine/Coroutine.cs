// Engine stand-in: coroutines and what they yield (YieldInstruction, Coroutine, WaitForSeconds).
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

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        // What the coroutine waits for: the next frame, a time, or another coroutine.
        int resumeFrame;
        float resumeTime = float.NegativeInfinity;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (done) return false;
                if (waitFor != null && !waitFor.done) return false;
                return Time.frameCount >= resumeFrame && Time.time >= resumeTime;
            }
        }

        // Runs the routine up to its next yield; a yielded IEnumerator runs nested in it.
        internal void Step()
        {
            waitFor = null;
            resumeTime = float.NegativeInfinity;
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
                // Any other yielded value, null or another instruction, resumes on the next frame.
                // In Unity, instructions such as WaitForEndOfFrame or WaitForFixedUpdate resume at
                // their own point rather than simply a frame later.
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
                return;
            }
        }
    }
}
