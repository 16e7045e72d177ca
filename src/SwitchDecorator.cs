using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

public class SwitchDecorator : Decorator
{

    private TaskStatus executionStatus = TaskStatus.Inactive;
    public int value;
    bool isExecute;

    public override void OnStart()
    {
        isExecute = false;
    }

    // Returns true if the child doesn't have a return status yet - it is either Running or Inactive
    public override bool CanExecute()
    {
        if (!isExecute)
        {
            DoExecute();
            GlobalVariables.Instance.SetVariableValue("intTmp", value);
            isExecute = true;
        }


        return executionStatus == TaskStatus.Running || executionStatus == TaskStatus.Inactive;
    }

    public override void OnChildExecuted(TaskStatus childStatus)
    {
        // Get the execution status after the child has finished running
        executionStatus = childStatus;
    }

    public override void OnEnd()
    {
        executionStatus = TaskStatus.Inactive;
    }

    public virtual void DoExecute()
    {

    }
}
