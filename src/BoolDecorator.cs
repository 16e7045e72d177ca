/*
 * Base decorator for yes/no checks: on the first CanExecute after OnStart it calls DoExecute,
 * which subclasses override to set value, then publishes value to the global "boolTmp" that
 * ExtIfElse reads. The child may run while the recorded status is Running or Inactive, and OnEnd
 * restores Inactive.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class BoolDecorator : Decorator
{
    // 已经执行完成的子节点的结果
    TaskStatus executionStatus = TaskStatus.Inactive;

    public bool value = false;
    // 在Start方法执行之后才执行。          
    bool isExecute = false;
    public override void OnStart()
    {
        isExecute = false;
    }

    public override bool CanExecute()
    {
        if (!isExecute)
        {
            DoExecute();
            GlobalVariables.Instance.SetVariableValue("boolTmp", value);
            isExecute = true;

        }
        return executionStatus == TaskStatus.Running || executionStatus == TaskStatus.Inactive;
    }

    public override void OnChildExecuted(TaskStatus childStatus)
    {
        executionStatus = childStatus;
    }

    public override void OnEnd()
    {
        // 子节点执行结束之后需要对执行结果进行复原，方便进行复用。
        executionStatus = TaskStatus.Inactive;
    }

    public virtual void DoExecute()
    {

    }

}
