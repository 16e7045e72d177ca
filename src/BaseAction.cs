using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

/// <summary>
/// AI 行为的基类：任务开始时记录时间，运行 waitDurationBefore + waitDurationAfter 秒后结束（由各任务判断）
/// </summary>
public class BaseAction : Action
{
    /// <summary>
    /// AI 当前所处的行为（用于判断是否从别的行为切换过来）
    /// </summary>
    public enum AIStatus
    {
        None,
        pursuerstroll,
        Resurgence,
    }

    //任务开始的时间
    public float startTime;
    //任务开始后持续的时间（前段）
    public float waitDurationBefore = 1f;
    //任务开始后持续的时间（后段）
    public float waitDurationAfter = 2f;

    public override void OnStart()
    {
        base.OnStart();
        startTime = Time.time;
    }
}
