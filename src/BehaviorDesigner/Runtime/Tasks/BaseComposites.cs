/*
 * Base for composites that run one chosen child: the first CanExecute after OnStart calls the
 * DoExecute hook, where subclasses set currentChildIndex, and execution is then allowed until that
 * child reports Success or Failure. OnEnd resets the stored status so the node can be entered
 * again, but currentChildIndex itself is never reset here.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class BaseComposites : Composite
    {
        protected int currentChildIndex = 0;
        protected TaskStatus executionStatus = TaskStatus.Inactive;

        // 在Start方法执行之后才执行。          
        protected bool isExecute = false;
        public override void OnStart()
        {

            isExecute = false;
        }

        public override int CurrentChildIndex()
        {
            return currentChildIndex;
        }

        public override bool CanExecute()
        {
            if (!isExecute)
            {
                DoExecute();
                isExecute = true;

            }
            // Also returns false at once when currentChildIndex is not below the child count.
            return currentChildIndex < this.children.Count && executionStatus != TaskStatus.Success && executionStatus != TaskStatus.Failure;
        }

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionStatus = childStatus;
        }

        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
        }

        protected virtual void DoExecute()
        {

        }

    }

}
