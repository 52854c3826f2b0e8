// Stand-in for Unity's coroutines and yield instructions: StartCoroutine runs to the first yield at
// once; then the frame loop resumes it on null (next frame), WaitForSeconds (scaled time),
// WaitForSecondsRealtime, WaitForFixedUpdate, WaitForEndOfFrame, a nested Coroutine or IEnumerator,
// an AsyncOperation (until isDone) or a CustomYieldInstruction such as WWW (while keepWaiting).
// A coroutine ends with its object (destroyed or deactivated) or by StopCoroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Other, Poll }

        static readonly List<Coroutine> running = new List<Coroutine>();

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        internal Wait wait;
        internal int frame;
        internal float until;
        internal AsyncOperation poll;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        Coroutine() { }

        internal static Coroutine Begin(MonoBehaviour owner, IEnumerator routine, string name = null)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
            running.Add(c);
            c.Step();
            return c;
        }

        void Step()
        {
            if (done) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (done) return;
            if (!more) { Finish(); return; }
            switch (routine.Current)
            {
                case WaitForSeconds w:
                    wait = Wait.Seconds;
                    // A wait of 0 seconds or less that is yielded before this frame's coroutine
                    // pass is already due in that pass, so the routine resumes in the same frame;
                    // Unity holds a WaitForSeconds at least until the next frame.
                    until = Time.time + w.seconds;
                    break;
                case WaitForFixedUpdate _:
                    wait = Wait.Fixed;
                    break;
                case WaitForEndOfFrame _:
                    wait = Wait.EndOfFrame;
                    break;
                case Coroutine other when !other.done:
                    wait = Wait.Other;
                    other.waiters.Add(this);
                    break;
                case AsyncOperation op:
                    wait = Wait.Poll;
                    poll = op;
                    break;
                case IEnumerator nested:
                    wait = Wait.Other;
                    Coroutine child = new Coroutine { owner = owner, routine = nested };
                    child.waiters.Add(this);
                    running.Add(child);
                    child.Step();
                    break;
                default:
                    wait = Wait.Frame;
                    frame = Time.frameCount + 1;
                    break;
            }
        }

        void Finish()
        {
            done = true;
            foreach (Coroutine w in waiters) w.Step();
        }

        internal static void Stop(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in running)
                if (!c.done && which(c)) c.done = true;
        }

        // Resumes the coroutines whose wait is over in this phase of the frame.
        internal static void Resume(Wait phase)
        {
            foreach (Coroutine c in running.ToList())
            {
                if (c.done || c.owner.destroyed) continue;
                bool due = phase == Wait.Frame
                    ? (c.wait == Wait.Frame && c.frame <= Time.frameCount) || (c.wait == Wait.Seconds && c.until <= Time.time)
                      || (c.wait == Wait.Poll && c.poll.isDone)
                    : c.wait == phase;
                if (due) c.Step();
            }
        }

        internal static void Compact() => running.RemoveAll(c => c.done || c.owner.destroyed);
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int doneFrame;
        /// <summary>
        /// Every operation here is done on the frame after it is created, whatever it stands for;
        /// in Unity isDone turns true only when the real work ends.
        /// </summary>
        internal AsyncOperation() { doneFrame = Time.frameCount + 1; }
        public bool isDone => Time.frameCount >= doneFrame;
    }
}
