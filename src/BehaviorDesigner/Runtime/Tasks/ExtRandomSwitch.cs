/*
 * Composite that picks a child by drawing a random integer and finding which gap between the
 * ascending boundaries in rangeNumArr it falls into.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// 随机跳转
    /// </summary>
    [TaskNameAttribute("RandomSwitch")]
    [TaskDescription("根据【随机数】选取一个子节点，根据该子节点执行成功失败，返回成功失败")]
    [TaskIcon("{SkinColor}SelectorIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=26")]
    public class ExtRandomSwitch : BaseComposites
    {
        public int[] rangeNumArr;
        protected override void DoExecute()
        {
            //在首尾区间内取随机数，落在哪个区间就执行对应子节点
            int randomNum = UnityEngine.Random.Range(rangeNumArr[0], rangeNumArr[rangeNumArr.Length - 1]);
            // Random.Range with ints excludes its maximum, so the draw lies in [first, last);
            // example: {0, 30, 100} draws 0 to 99, and a draw of 45 first tests below 100 at index
            // 2, selecting child 1.
            for (int index = 1; index < rangeNumArr.Length; index++)
            {
                if (randomNum < rangeNumArr[index])
                {
                    currentChildIndex = index - 1;
                    break;
                }
            }
        }

    }
}
