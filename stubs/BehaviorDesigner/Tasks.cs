// Stand-in for Opsive Behavior Designer's runtime task classes (BehaviorDesigner.Runtime.Tasks; plug-in not available):
// Task, Action, ParentTask, Composite, Decorator, Repeater, TaskStatus and the task attributes, with the hooks the runner calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public abstract class Task
    {
        protected GameObject gameObject;
        protected Transform transform;

        // runner state
        [NonSerialized] internal bool isRunning;

        public Behavior Owner { get; set; }
        public string FriendlyName { get; set; }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnFixedUpdate() { }
        public virtual void OnEnd() { }

        protected T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal void SetOwner(Behavior owner)
        {
            Owner = owner;
            gameObject = owner.gameObject;
            transform = owner.transform;
        }
    }

    public abstract class Action : Task { }

    public abstract class ParentTask : Task
    {
        protected List<Task> children = new List<Task>();

        // runner state: the child that returned Running on an earlier tick, and the children run in this tick
        [NonSerialized] internal Task runningChild;
        [NonSerialized] internal List<int> ranThisTick = new List<int>();

        public List<Task> Children { get { return children; } set { children = value ?? new List<Task>(); } }

        public virtual int MaxChildren() { return int.MaxValue; }
        public virtual int CurrentChildIndex() { return 0; }
        public virtual bool CanExecute() { return true; }
        public virtual void OnChildExecuted(TaskStatus childStatus) { }

        public void AddChild(Task child, int index)
        {
            if (index < 0 || index > children.Count) index = children.Count;
            children.Insert(index, child);
        }
    }

    public abstract class Composite : ParentTask { }

    public abstract class Decorator : ParentTask
    {
        public override int MaxChildren() { return 1; }
    }

    // Behavior Designer's Repeater: runs its child count times, or forever, optionally stopping when the child fails.
    public class Repeater : Decorator
    {
        public SharedInt count = 1;
        public SharedBool repeatForever = false;
        public SharedBool endOnFailure = false;

        int executionCount;
        TaskStatus executionStatus = TaskStatus.Inactive;

        public override bool CanExecute()
        {
            return (repeatForever.Value || executionCount < count.Value) && (!endOnFailure.Value || executionStatus != TaskStatus.Failure);
        }

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionCount++;
            executionStatus = childStatus;
        }

        public override void OnEnd()
        {
            executionCount = 0;
            executionStatus = TaskStatus.Inactive;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskNameAttribute : Attribute
    {
        public TaskNameAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute
    {
        public TaskDescriptionAttribute(string description) { Description = description; }
        public string Description { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskIconAttribute : Attribute
    {
        public TaskIconAttribute(string iconPath) { IconPath = iconPath; }
        public string IconPath { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HelpURLAttribute : Attribute
    {
        public HelpURLAttribute(string url) { URL = url; }
        public string URL { get; private set; }
    }
}
