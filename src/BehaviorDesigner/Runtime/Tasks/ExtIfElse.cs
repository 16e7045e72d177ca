/*
 * Two-way composite: DoExecute reads the global SharedBool named "boolTmp", which a BoolDecorator
 * publishes just before, and selects child 0 when it is true and child 1 when it is false.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// 二选一
    /// </summary>
    [TaskDescription("根据【输入值】如果【真】执行【左】边界面， 【假】执行【右】节点")]
    [TaskName("真/假判断")]
    [TaskIcon("{SkinColor}SelectorIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=26")]
    public class ExtIfElse : BaseComposites
    {
        protected override void DoExecute()
        {

            Boolean valuetemp = ((SharedBool)GlobalVariables.Instance.GetVariable("boolTmp")).Value;

            if (valuetemp)
            {
                currentChildIndex = 0;
            }
            else
            {
                currentChildIndex = 1;
            }
        }

    }
}
