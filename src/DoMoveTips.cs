/*
 * Floating tip. Init reparents it under the UI root, sets the text, tweens it upward and destroys
 * it when the tween ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 飘字提示（Tip/DoMoveTips，GameUtility.CreateDoMoveTips创建）：显示文字，向上飘一段后销毁
/// </summary>
public class DoMoveTips : MonoBehaviour
{
    private const float MoveDistance = 150f;
    private const float MoveTime = 1.5f;

    private Text contentTxt;

    void Awake()
    {
        contentTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Tips");
    }

    public void Init(string content)
    {
        if (UIRoot.current != null)
        {
            transform.SetParent(UIRoot.current.transform, false);
        }
        // The last sibling renders on top of the other UI under the same parent.
        transform.SetAsLastSibling();
        contentTxt.text = content;
        // Moves 150 local units up over 1.5 seconds from wherever it was placed.
        transform.DOLocalMove(transform.localPosition + Vector3.up * MoveDistance, MoveTime).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
