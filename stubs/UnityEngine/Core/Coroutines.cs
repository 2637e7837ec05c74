// Stand-in for UnityEngine's coroutine handle and yield instructions (Unity engine): StandIn.EngineHost runs them.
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
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Other,
            Operation
        }

        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool stopped;
        internal Wait wait;
        internal object waitOn;
        internal int yieldFrame;
        internal float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    // A coroutine waits on it until isDone; web requests' operations override isDone and progress.
    public class AsyncOperation : YieldInstruction
    {
        private bool done;

        public virtual bool isDone { get { return done; } }

        /// <summary>
        /// Jumps from 0.9 to 1 when finished; Unity reports progress rising from 0.
        /// </summary>
        public virtual float progress { get { return done ? 1f : 0.9f; } }

        /// <summary>
        /// Only stored; unlike Unity, setting it false holds nothing back.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            done = true;
        }
    }
}
