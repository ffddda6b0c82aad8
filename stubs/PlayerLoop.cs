// Stand-in for Unity's player loop, as Unity runs scripts: Awake when a component comes alive, Start
// before its first frame, then each frame the awaited continuations, the coroutines and Update. An
// exception from any of them is logged as LogType.Exception and the loop goes on. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly LoopContext context = new();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new();
        static bool running;

        // Runs frames until Application.Quit; then lets the async work in flight (the quitting
        // handlers' requests) finish, for at most five seconds.
        public static void Run()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            running = true;
            while (running)
            {
                Frame();
                Thread.Sleep(16);
            }
            Stopwatch quitting = Stopwatch.StartNew();
            while (context.operations > 0 && quitting.ElapsedMilliseconds < 5000) context.RunPosted(100);
        }

        internal static void Stop() => running = false;

        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Alive().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in Alive().Where(b => b.awoken && !b.started && b.enabled))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            context.RunPosted(0);
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy || !Step(coroutine.routine)) coroutines.Remove(coroutine);
            }
            foreach (MonoBehaviour behaviour in Alive().Where(b => b.started && b.enabled)) Call(behaviour, "Update");
        }

        // Runs the coroutine up to its first yield at once, as Unity does.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (Step(routine)) coroutines.Add((owner, routine));
            return new Coroutine();
        }

        static List<MonoBehaviour> Alive()
        {
            return GameObject.all.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            if (behaviour == null || !behaviour.gameObject.activeInHierarchy) return;
            try
            {
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static bool Step(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        // Brings the continuations of `await` (async void Awake and Start too) back to the loop's thread.
        class LoopContext : SynchronizationContext
        {
            readonly BlockingCollection<(SendOrPostCallback callback, object state)> posted = new();
            internal int operations;

            public override void Post(SendOrPostCallback d, object state) => posted.Add((d, state));
            public override void OperationStarted() => Interlocked.Increment(ref operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref operations);
            public override SynchronizationContext CreateCopy() => this;

            internal void RunPosted(int waitMilliseconds)
            {
                for (int n = Math.Max(posted.Count, 1); n > 0 && posted.TryTake(out var item, waitMilliseconds); n--)
                {
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
