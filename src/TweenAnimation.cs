/*
 * Wraps DOTween's DOScale and DOLocalMove, so a caller sets target, end value, duration and easing
 * in one call. The returned Tweener can still be chained or killed by the caller.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 常用的DOTween动画
/// </summary>
public static class TweenAnimation
{
    /// <summary>
    /// 缩放到scale
    /// </summary>
    public static Tweener ScaleTo(Transform target, float scale, float duration, Ease ease)
    {
        return target.DOScale(scale, duration).SetEase(ease);
    }

    /// <summary>
    /// 移动到本地坐标position
    /// </summary>
    public static Tweener LocalMoveTo(Transform target, Vector3 position, float duration, Ease ease)
    {
        return target.DOLocalMove(position, duration).SetEase(ease);
    }
}
