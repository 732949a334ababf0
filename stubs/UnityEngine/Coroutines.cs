// Stand-in for the Unity engine (not rebuilt): coroutines, the yield instructions and the frame clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine: a stack of enumerators, stepped once a frame by the host.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waiting;
        private float waituntil;
        internal bool stopped;
        private bool finished;
        internal bool done { get { return finished || stopped; } }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        private bool Blocked(bool endofframe)
        {
            switch (waiting)
            {
                case null: return false;
                case WaitForEndOfFrame _: return !endofframe;
                case WaitForSeconds _: return Time.time < waituntil;
                case Coroutine c: return !c.done;
                case CustomYieldInstruction y: return y.keepWaiting;
                case AsyncOperation a: return !a.isDone;
                default: return false;
            }
        }

        internal void Step(bool endofframe)
        {
            if (done || Blocked(endofframe)) return;
            if (endofframe && !(waiting is WaitForEndOfFrame)) return;
            waiting = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); stopped = true; return; }
                if (stopped) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) finished = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waiting = y;
                if (y is WaitForSeconds w) waituntil = Time.time + w.seconds;
                if (y is Coroutine c && c.done) { waiting = null; continue; }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>The frame clock: every frame advances it by EngineHost.FrameStep, so a run is the same every time.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return time; } }
        public static float timeSinceLevelLoad { get { return time - levelstart; } }
        public static int frameCount { get; private set; }
        internal static float levelstart;
        internal static void Advance(float step) { deltaTime = step; time += step; frameCount++; }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; levelstart = 0; }
    }
}
