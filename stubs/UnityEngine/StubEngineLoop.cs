// Stand-in for the Unity engine's player loop (engine not available): the frame (Tick), coroutines, Invoke, destroys, scenes, Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class StubEngine
    {
        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat; // < 0: once
            public bool Cancelled;
        }

        static int mainThreadId = -1;
        static float fixedAccumulator;
        static bool inTick;

        /// <summary>True on the thread that runs Tick.</summary>
        public static bool IsMainThread { get { return mainThreadId == -1 || mainThreadId == Environment.CurrentManagedThreadId; } }

        /// <summary>Runs one frame: posted actions, time, pending scene load, Start, FixedUpdate, Update, coroutines,
        /// Invoke timers, FrameUpdate, LateUpdate, Start of objects made this frame, Physics2D trigger messages, OnGUI,
        /// end of frame, destroys.</summary>
        public static void Tick()
        {
            if (inTick) throw new InvalidOperationException("StubEngine.Tick called from inside a frame");
            inTick = true;
            try
            {
                mainThreadId = Environment.CurrentManagedThreadId;
                Time.Advance(FixedStep);
                UnityEngine.SceneManagement.SceneManager.ProcessPendingLoad();
                RunTimedDestroys();
                RunStarts();

                fixedAccumulator += Time.deltaTime;
                int fixedSteps = 0;
                while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && fixedSteps < 10)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    fixedSteps++;
                    Time.inFixedTimeStep = true;
                    RunFrameMessage("FixedUpdate");
                    Time.inFixedTimeStep = false;
                }

                // what other threads posted (PUN's dispatch, answers) runs in the Update phase, as PhotonHandler.Update dispatches
                RunPosted();
                RunStarts();
                RunFrameMessage("Update");
                RunCoroutines(false);
                RunInvokes();
                RaiseFrameUpdate();
                RunFrameMessage("LateUpdate");
                RunStarts();
                StubPhysics.Step();
                StubGUI.BeginPass();
                RunFrameMessage("OnGUI");
                StubGUI.EndPass();
                RunCoroutines(true);
                RunPendingDestroys();
                UnityEngine.SceneManagement.SceneManager.StepAsyncLoads();
            }
            finally
            {
                inTick = false;
            }
        }

        static int workInFlight;

        /// <summary>Real seconds that RunFor / RunUntil may spend in all waiting for work in flight (see BeginWork).</summary>
        public static float WorkWaitLimit = 15f;

        /// <summary>Thread-safe: a request (HTTP, socket round trip) has started whose answer the game waits for.
        /// RunFor and RunUntil do not run simulated time past it: they wait (in real time, up to WorkWaitLimit) until
        /// EndWork, so that a quick `wait` sees loopback answers as a real-time run would. WWW does this itself.</summary>
        public static void BeginWork() { System.Threading.Interlocked.Increment(ref workInFlight); }

        /// <summary>Thread-safe: the request of a BeginWork has its answer (call it after posting the answer).</summary>
        public static void EndWork() { System.Threading.Interlocked.Decrement(ref workInFlight); }

        /// <summary>Requests in flight (BeginWork without EndWork yet).</summary>
        public static int WorkInFlight { get { return System.Threading.Volatile.Read(ref workInFlight); } }

        static void AwaitWork(System.Diagnostics.Stopwatch budget)
        {
            while (WorkInFlight > 0 && budget.Elapsed.TotalSeconds < WorkWaitLimit)
                System.Threading.Thread.Sleep(1);
        }

        /// <summary>Runs frames for the given simulated time (not real time; requests in flight are awaited, see BeginWork).</summary>
        public static void RunFor(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FixedStep - 1e-4));
            System.Diagnostics.Stopwatch budget = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < frames; i++)
            {
                AwaitWork(budget);
                Tick();
            }
        }

        /// <summary>Runs frames until the condition holds or the simulated time limit passes; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            System.Diagnostics.Stopwatch budget = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (Time.unscaledTime >= end - 1e-5f) return false;
                AwaitWork(budget);
                Tick();
            }
            return true;
        }

        static void RunPosted()
        {
            int n = posted.Count;
            Action a;
            while (n-- > 0 && posted.TryDequeue(out a))
            {
                try { a(); }
                catch (Exception e) { ReportException(e); }
            }
        }

        static void RaiseFrameUpdate()
        {
            Action handlers = FrameUpdate;
            if (handlers == null) return;
            foreach (Action h in handlers.GetInvocationList())
            {
                try { h(); }
                catch (Exception e) { ReportException(e); }
            }
        }

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.isDestroyed && mb.enabled && mb.awoken && mb.gameObjectRef != null && !mb.gameObjectRef.isPrefabTemplate && mb.gameObjectRef.activeInHierarchy;
        }

        static void RunStarts()
        {
            for (int round = 0; round < 20; round++)
            {
                List<MonoBehaviour> pending = behaviours.Where(mb => !mb.started && Runnable(mb)).ToList();
                if (pending.Count == 0) return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.started || !Runnable(mb)) continue;
                    mb.started = true;
                    CallMessage(mb, "Start", null);
                }
            }
        }

        static void RunFrameMessage(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.started || !Runnable(mb)) continue;
                if (FindMethod(mb.GetType(), name, 0) == null) continue;
                CallMessage(mb, name, null);
            }
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.isDestroyed || owner.gameObjectRef == null) return null;
            if (!owner.gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (ReferenceEquals(c.Owner, owner) && !c.Done && match(c)) Finish(c);
            }
        }

        static void Finish(Coroutine c)
        {
            c.Done = true;
            coroutines.Remove(c);
        }

        // advances the coroutine until it waits
        static void Step(Coroutine c)
        {
            c.Wait = WaitKind.None;
            for (int guard = 0; guard < 100000; guard++)
            {
                if (c.Done) return;
                if (c.Owner.isDestroyed || !c.Owner.gameObjectRef.activeInHierarchy) { Finish(c); return; }
                IEnumerator top = c.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    Finish(c);
                    return;
                }
                if (c.Done) return;
                if (!more)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                c.SinceFrame = Time.frameCount;
                if (y == null || y is int || y is float || y is bool || y is string)
                {
                    c.Wait = WaitKind.NextFrame;
                    return;
                }
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null)
                {
                    c.Wait = WaitKind.Seconds;
                    c.Until = Time.time + ws.seconds;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    c.Wait = WaitKind.EndOfFrame;
                    return;
                }
                if (y is WaitForFixedUpdate)
                {
                    // Resumes on the next frame's Update pass in this stub, while Unity resumes a
                    // routine that yields WaitForFixedUpdate right after the next FixedUpdate
                    // step.
                    c.Wait = WaitKind.NextFrame;
                    return;
                }
                Coroutine other = y as Coroutine;
                if (other != null)
                {
                    if (other.Done) continue;
                    c.Wait = WaitKind.Coroutine;
                    c.WaitingOn = other;
                    return;
                }
                AsyncOperation op = y as AsyncOperation;
                if (op != null)
                {
                    if (op.isDone) continue;
                    c.Wait = WaitKind.Async;
                    c.WaitingOnOperation = op;
                    return;
                }
                CustomYieldInstruction custom = y as CustomYieldInstruction;
                if (custom != null)
                {
                    if (!custom.keepWaiting) continue;
                    c.Wait = WaitKind.Custom;
                    c.WaitingOnCustom = custom;
                    return;
                }
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    // a nested routine runs on now; the outer one goes on when it ends
                    c.Stack.Push(nested);
                    continue;
                }
                // any other object: wait one frame
                c.Wait = WaitKind.NextFrame;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.Wait)
            {
                case WaitKind.EndOfFrame: return endOfFrame && c.SinceFrame <= Time.frameCount;
                case WaitKind.NextFrame: return !endOfFrame && Time.frameCount > c.SinceFrame;
                case WaitKind.Seconds: return !endOfFrame && Time.frameCount > c.SinceFrame && Time.time >= c.Until - 1e-5f;
                case WaitKind.Coroutine: return !endOfFrame && c.WaitingOn.Done;
                case WaitKind.Async: return !endOfFrame && c.WaitingOnOperation.isDone;
                case WaitKind.Custom: return !endOfFrame && Time.frameCount > c.SinceFrame && !c.WaitingOnCustom.keepWaiting;
                default: return false;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            // routines that finish wake the ones waiting on them in the same pass
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Coroutine c in coroutines.ToList())
                {
                    if (c.Done) continue;
                    if (c.Owner.isDestroyed || c.Owner.gameObjectRef == null || !c.Owner.gameObjectRef.activeInHierarchy) { Finish(c); continue; }
                    if (c.LastStepFrame == Time.frameCount && c.LastStepEnd == endOfFrame && c.Wait != WaitKind.Coroutine && c.Wait != WaitKind.Async) continue;
                    if (!Ready(c, endOfFrame)) continue;
                    c.LastStepFrame = Time.frameCount;
                    c.LastStepEnd = endOfFrame;
                    Step(c);
                    any = true;
                }
                if (!any) return;
            }
        }

        // ---------------- Invoke ----------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            if (FindMethod(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + Math.Max(0f, delay), Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (e.Owner == (object)owner && (method == null || e.Method == method)) e.Cancelled = true;
            invokes.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(e => !e.Cancelled && e.Owner == (object)owner && (method == null || e.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.OrderBy(x => x.Due).ToList())
            {
                int guard = 0;
                while (!e.Cancelled && e.Due <= Time.time + 1e-5f && guard++ < 20)
                {
                    if (e.Owner.isDestroyed) { e.Cancelled = true; break; }
                    if (e.Repeat < 0f) e.Cancelled = true;
                    else e.Due += Math.Max(e.Repeat, 1e-4f);
                    CallMessage(e.Owner, e.Method, null);
                    if (e.Repeat == 0f) break;
                }
            }
            invokes.RemoveAll(x => x.Cancelled);
        }

        // ---------------- destroy ----------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (t > 0f) timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
        }

        static void RunTimedDestroys()
        {
            if (timedDestroys.Count == 0) return;
            foreach (var kv in timedDestroys.Where(kv => kv.Value <= Time.time + 1e-5f).ToList())
            {
                timedDestroys.Remove(kv);
                if (!pendingDestroys.Contains(kv.Key)) pendingDestroys.Add(kv.Key);
            }
        }

        static void RunPendingDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                List<Object> list = pendingDestroys.ToList();
                pendingDestroys.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c, true);
                return;
            }
            obj.isDestroyed = true;
        }

        static void DestroyComponent(Component c, bool removeFromObject)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                DeactivateBehaviour(mb);
                if (mb.awoken) CallMessage(mb, "OnDestroy", null);
                StopCoroutines(mb, x => true);
                CancelInvokes(mb, null);
                behaviours.Remove(mb);
            }
            c.isDestroyed = true;
            if (removeFromObject && c.gameObjectRef != null) c.gameObjectRef.components.Remove(c);
            StubPhysics.ComponentDestroyed(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            CollectTree(go.transform, all);
            // the trigger contacts end first, while the object still has its components (OnTriggerExit2D may read them)
            foreach (GameObject g in all)
                foreach (Collider2D col in g.components.OfType<Collider2D>().ToList()) StubPhysics.ComponentDestroyed(col);
            // OnDisable for what was enabled, then OnDestroy for what had woken
            foreach (GameObject g in all)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.isDestroyed) DeactivateBehaviour(mb);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToList())
                    if (!c.isDestroyed) DestroyComponent(c, false);
            Transform t = go.transform;
            if (t.parentTransform != null && !t.parentTransform.isDestroyed) t.parentTransform.childList.Remove(t);
            foreach (GameObject g in all)
            {
                g.isDestroyed = true;
                foreach (Component c in g.components) c.isDestroyed = true;
            }
            objects.RemoveAll(g => g.isDestroyed);
        }

        static void CollectTree(Transform t, List<GameObject> into)
        {
            if (t.gameObjectRef.isDestroyed) return;
            into.Add(t.gameObjectRef);
            foreach (Transform c in t.childList.ToList()) CollectTree(c, into);
        }

        internal static void MarkDontDestroy(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        /// <summary>Destroys every object that is not kept by DontDestroyOnLoad (scene change).</summary>
        internal static void DestroySceneObjects()
        {
            foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList())
                DestroyNow(g);
            pendingDestroys.RemoveAll(o => o.isDestroyed);
        }

        // ---------------- Reset ----------------

        /// <summary>Destroys everything (also DontDestroyOnLoad objects) and clears the loop's state: time, coroutines,
        /// Invoke timers, posted actions, scene, exceptions, cached PlayerPrefs (reloaded from the file on next use).
        /// The host's tables (Prefabs, ResourceFolders, SceneBuilder) stay.</summary>
        public static void Reset()
        {
            Action r = Resetting;
            if (r != null)
            {
                foreach (Action h in r.GetInvocationList())
                {
                    try { h(); } catch (Exception e) { Debug.LogException(e); }
                }
            }
            building = false;
            foreach (GameObject g in objects.Where(g => !g.isDestroyed && g.transform.parent == null).ToList())
            {
                try { DestroyNow(g); } catch (Exception e) { Debug.LogException(e); }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            timedDestroys.Clear();
            pendingDestroys.Clear();
            Action a;
            while (posted.TryDequeue(out a)) { }
            lock (Exceptions) Exceptions.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            fixedAccumulator = 0f;
            Time.ResetClock();
            StubPhysics.Clear();
            Resources.ClearCache();
            UnityEngine.SceneManagement.SceneManager.ResetState();
            PlayerPrefs.ReloadFromFile();
            Input.ResetState();
            mainThreadId = -1;
            workInFlight = 0;
        }
    }

    enum WaitKind { None, NextFrame, Seconds, EndOfFrame, Coroutine, Async, Custom }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        internal WaitKind Wait;
        internal float Until;
        internal int SinceFrame;
        internal int LastStepFrame = -1;
        internal bool LastStepEnd;
        internal Coroutine WaitingOn;
        internal AsyncOperation WaitingOnOperation;
        internal CustomYieldInstruction WaitingOnCustom;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            Routine = routine;
            MethodName = methodName;
            Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        /// <summary>
        /// Time.realtimeSinceStartup here is the simulated unscaled clock, so this wait ends after
        /// simulated seconds, where Unity's counts real elapsed time.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until - 1e-5f; } }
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
}
