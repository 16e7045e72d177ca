/*
 * Composite that maps the global SharedInt "intTmp" onto a child through ascending boundaries in
 * rangeNumArr, with optional extra children for values below the first boundary and for values at
 * or above the last.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// 多选择
    /// </summary>
    [TaskDescription("根据【输入值】选取一个子节点，根据该子节点执行成功失败，返回成功失败")]
    [TaskName("Switch")]
    [TaskIcon("{SkinColor}SelectorIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=26")]
    public class ExtSwitch : BaseComposites
    {

        public bool minRangeEnable = false;
        public bool maxRangeEnable = false;

        public int[] rangeNumArr ;

        protected override void DoExecute()
        {
            // The expected child count is one per gap between boundaries plus one per enabled open
            // end; a mismatch only logs each child's FriendlyName as an error, and selection still
            // runs.
            int tmpChildNum = rangeNumArr.Length - 1;
            if (minRangeEnable) {
                tmpChildNum += 1;
            }
            if (maxRangeEnable)
            {
                tmpChildNum += 1;
            }
            if (this.children.Count != tmpChildNum) {
                foreach (Task task in this.children) {
                    Debug.LogError(task.FriendlyName);
                }
            }

            int numbertmp = ((SharedInt)GlobalVariables.Instance.GetVariable("intTmp")).Value;

            if (minRangeEnable && numbertmp < rangeNumArr[0])
            {
                currentChildIndex = 0;

            }
            else if(maxRangeEnable && numbertmp >= rangeNumArr[rangeNumArr.Length - 1])
            {
                currentChildIndex = this.children.Count - 1;
            }
            else
            {
                // Example with {10, 20, 30} and both ends enabled (four children): 5 picks child
                // 0, 35 picks child 3, and 15 stops at index 1 giving 0, shifted to child 1 by the
                // extra lower child.
                for (int index = 1; index < rangeNumArr.Length; index++)
                {
                    if (numbertmp < rangeNumArr[index])
                    {
                        currentChildIndex = index - 1;
                        if (minRangeEnable) {
                            currentChildIndex += 1;
                        }
                        break;
                    }
                }

            }
            
        }

    }
}
