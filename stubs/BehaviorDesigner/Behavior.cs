// Stand-in for Behavior Designer's Behavior / BehaviorTree components, ExternalBehavior asset, BehaviorSource and the
// BehaviorManager that ticks the trees (plug-in not available). An ExternalBehavior asset (Resources "AITree/<Name>")
// builds its tree from the serialized task data data/aitrees/<Name>.json (TaskSerialization.cs); without that file it is
// blank (no root task) and does nothing. A host or test may give a tree through GetBehaviorSource().RootTask or an
// ExternalBehavior's BehaviorSource.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorSource
    {
        [NonSerialized] internal Behavior owner;      // the behavior whose tree this is (a copied component gets its own)

        public Task RootTask { get; set; }
    }

    public class ExternalBehavior : ScriptableObject
    {
        [NonSerialized] BehaviorSource source;

        public BehaviorSource BehaviorSource { get { return GetBehaviorSource(); } set { source = value ?? new BehaviorSource(); } }

        // the asset's task data is read the first time its tree is asked for (the asset is named after its file)
        public BehaviorSource GetBehaviorSource()
        {
            if (source == null) source = new BehaviorSource { RootTask = TaskSerialization.Load(name) };
            return source;
        }
    }

    public abstract class Behavior : MonoBehaviour
    {
        public bool startWhenEnabled = true;
        public bool restartWhenComplete;

        [SerializeField] ExternalBehavior externalBehavior;
        BehaviorSource source;                         // a copied component starts from a copy of this tree
        [NonSerialized] bool startRan;                 // Start ran
        [NonSerialized] bool running;                  // EnableBehavior ran and the tree has not ended / been disabled
        [NonSerialized] bool awakened;                 // OnAwake sent to the tasks of the current tree
        [NonSerialized] internal TaskStatus executionStatus = TaskStatus.Inactive;

        public TaskStatus ExecutionStatus { get { return executionStatus; } }

        // Setting it replaces the tree by a copy of the external tree's tasks (each behavior runs its own task objects).
        public ExternalBehavior ExternalBehavior
        {
            get { return externalBehavior; }
            set
            {
                bool wasRunning = running;
                if (wasRunning) DisableBehavior();
                externalBehavior = value;
                Task root = value != null ? value.BehaviorSource.RootTask : null;
                source = new BehaviorSource { owner = this, RootTask = root == null ? null : TaskCopier.Copy(root) };
                awakened = false;
                if (wasRunning) EnableBehavior();
            }
        }

        public BehaviorSource GetBehaviorSource()
        {
            if (source == null) source = new BehaviorSource { owner = this };
            else if (source.owner != this)
            {
                source = new BehaviorSource { owner = this, RootTask = source.RootTask == null ? null : TaskCopier.Copy(source.RootTask) };
                awakened = false;
            }
            return source;
        }

        public void EnableBehavior()
        {
            if (running) return;
            running = true;
            executionStatus = TaskStatus.Running;
            Task root = GetBehaviorSource().RootTask;
            if (root != null && !awakened)
            {
                awakened = true;
                foreach (Task t in TaskCopier.All(root)) t.SetOwner(this);
                foreach (Task t in TaskCopier.All(root)) t.OnAwake();
            }
            BehaviorManager.Add(this);
        }

        public void DisableBehavior()
        {
            if (!running) return;
            running = false;
            BehaviorManager.Remove(this);
            if (source != null && source.RootTask != null) BehaviorManager.EndRunning(source.RootTask);
            if (executionStatus == TaskStatus.Running) executionStatus = TaskStatus.Inactive;
        }

        internal bool IsRunning { get { return running; } }

        internal void Completed(TaskStatus status)
        {
            executionStatus = status;
            if (restartWhenComplete) { executionStatus = TaskStatus.Running; return; }
            running = false;
            BehaviorManager.Remove(this);
        }

        protected virtual void Start()
        {
            startRan = true;
            if (startWhenEnabled) EnableBehavior();
        }

        protected virtual void OnEnable()
        {
            if (startRan && startWhenEnabled) EnableBehavior();
        }

        protected virtual void OnDisable()
        {
            DisableBehavior();
        }

        protected virtual void OnDestroy()
        {
            DisableBehavior();
        }
    }

    public class BehaviorTree : Behavior { }

    // Runs the enabled trees once a frame (on StubEngine.FrameUpdate): OnFixedUpdate for the running tasks, then a tick
    // as Behavior Designer's manager does: OnStart when a task starts, OnUpdate for actions, for parent tasks
    // CanExecute / CurrentChildIndex / OnChildExecuted around their children, OnEnd when a task returns Success or Failure.
    // A parent does not run the same child twice in one tick (Behavior Designer's "no duplicates"): it goes on next frame.
    public static class BehaviorManager
    {
        static readonly List<Behavior> behaviors = new List<Behavior>();

        static BehaviorManager()
        {
            StubEngine.Resetting += () => behaviors.Clear();
        }

        internal static void Add(Behavior b)
        {
            StubEngine.FrameUpdate -= Update;   // keep exactly one subscription (also after StubEngine.Reset)
            StubEngine.FrameUpdate += Update;
            if (!behaviors.Contains(b)) behaviors.Add(b);
        }

        internal static void Remove(Behavior b) { behaviors.Remove(b); }

        static void Update()
        {
            foreach (Behavior b in behaviors.ToArray())
            {
                if (b == null) { behaviors.Remove(b); continue; }
                if (!b.IsRunning || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                Task root = b.GetBehaviorSource().RootTask;
                if (root == null) continue;
                FixedUpdate(root);
                if (!b.IsRunning) continue;
                TaskStatus status = Run(root);
                if (status != TaskStatus.Running) b.Completed(status);
            }
        }

        static void FixedUpdate(Task task)
        {
            if (!task.isRunning) return;
            task.OnFixedUpdate();
            ParentTask parent = task as ParentTask;
            if (parent != null && parent.runningChild != null) FixedUpdate(parent.runningChild);
        }

        static TaskStatus Run(Task task)
        {
            if (!task.isRunning)
            {
                task.isRunning = true;
                task.OnStart();
            }
            TaskStatus status = TaskStatus.Inactive;
            ParentTask parent = task as ParentTask;
            if (parent != null)
            {
                parent.ranThisTick.Clear();
                while (true)
                {
                    Task child;
                    if (parent.runningChild != null)
                    {
                        child = parent.runningChild;
                    }
                    else
                    {
                        if (!parent.CanExecute()) break;
                        int index = parent.CurrentChildIndex();
                        if (index < 0 || index >= parent.Children.Count) break;
                        if (parent.ranThisTick.Contains(index)) return TaskStatus.Running;
                        parent.ranThisTick.Add(index);
                        child = parent.Children[index];
                    }
                    TaskStatus childStatus = Run(child);
                    if (childStatus == TaskStatus.Running)
                    {
                        parent.runningChild = child;
                        return TaskStatus.Running;
                    }
                    parent.runningChild = null;
                    parent.OnChildExecuted(childStatus);
                    status = childStatus;
                }
            }
            else
            {
                status = task.OnUpdate();
            }
            if (status == TaskStatus.Running) return status;
            task.isRunning = false;
            task.OnEnd();
            return status;
        }

        // Ends the running branch (tree disabled): OnEnd from the deepest running task up.
        internal static void EndRunning(Task task)
        {
            if (!task.isRunning) return;
            ParentTask parent = task as ParentTask;
            if (parent != null && parent.runningChild != null)
            {
                EndRunning(parent.runningChild);
                parent.runningChild = null;
            }
            task.isRunning = false;
            task.OnEnd();
        }
    }

    // Copies a task tree the way Behavior Designer's serialization does for each behavior: new task objects with the
    // serialized (public or [SerializeField]) fields copied, children and shared variables copied too.
    static class TaskCopier
    {
        internal static IEnumerable<Task> All(Task root)
        {
            yield return root;
            ParentTask parent = root as ParentTask;
            if (parent == null) yield break;
            foreach (Task child in parent.Children)
                if (child != null)
                    foreach (Task t in All(child)) yield return t;
        }

        internal static Task Copy(Task task)
        {
            Type type = task.GetType();
            Task copy = (Task)Activator.CreateInstance(type, true);
            for (Type t = type; t != null && t != typeof(Task); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(copy, CopyValue(f.GetValue(task)));
                }
            }
            ParentTask parent = task as ParentTask;
            if (parent != null)
            {
                ParentTask parentCopy = (ParentTask)copy;
                parentCopy.Children = new List<Task>();
                foreach (Task child in parent.Children) parentCopy.Children.Add(child == null ? null : Copy(child));
            }
            copy.FriendlyName = task.FriendlyName;
            return copy;
        }

        static object CopyValue(object value)
        {
            if (value == null) return null;
            Task task = value as Task;
            if (task != null) return Copy(task);
            SharedVariable shared = value as SharedVariable;
            if (shared != null)
            {
                SharedVariable c = (SharedVariable)Activator.CreateInstance(shared.GetType(), true);
                c.Name = shared.Name;
                c.SetValue(shared.GetValue());
                return c;
            }
            Array array = value as Array;
            if (array != null) return array.Clone();
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type, value);
            return value;
        }
    }
}
