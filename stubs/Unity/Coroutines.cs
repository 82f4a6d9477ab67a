// Stand-in for UnityEngine's coroutine and yield types: YieldInstruction, WaitForSeconds (scaled time),
// WaitForSecondsRealtime (unscaled time), CustomYieldInstruction, AsyncOperation and Coroutine.
using System.Collections;
using System.Collections.Generic;
using Stubs;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float seconds;
        double until = -1;

        public WaitForSecondsRealtime(float time) { seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Engine.UnscaledNow + seconds;
                if (Engine.UnscaledNow < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone is kept here, while Unity's AsyncOperation also has progress, priority,
        /// allowSceneActivation and a completed event.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        double resumeAt;
        internal bool done;
        int steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready
        {
            get
            {
                if (steppedFrame == Engine.FrameCount) return false;
                switch (waitingOn)
                {
                    case WaitForSeconds _: return Engine.ScaledNow >= resumeAt;
                    case CustomYieldInstruction c: return !c.keepWaiting;
                    case AsyncOperation a: return a.isDone;
                    case Coroutine c: return c.done;
                    // Any other yielded value, null included, resumes on the next frame, and
                    // steppedFrame keeps each coroutine to at most one step a frame.
                    default: return true;
                }
            }
        }

        // Runs the routine up to its next yield; a nested IEnumerator runs first, then its caller goes on.
        internal void Step()
        {
            steppedFrame = Engine.FrameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Engine.Report(e, owner.GetType().Name + " coroutine");
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                waitingOn = top.Current;
                if (waitingOn is WaitForSeconds w) resumeAt = Engine.ScaledNow + w.seconds;
                // As in Unity, a yielded CustomYieldInstruction is asked at once (WaitForSecondsRealtime starts
                // its wait there); one instance shared by several coroutines keeps one deadline.
                if (waitingOn is CustomYieldInstruction y && !y.keepWaiting) waitingOn = null;
                if (waitingOn is IEnumerator nested && !(waitingOn is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                return;
            }
        }
    }
}
