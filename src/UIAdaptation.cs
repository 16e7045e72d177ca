/*
 * Sets the canvas scaler to match height on screens at least as wide as the reference aspect, and
 * width on narrower ones. A static property gives the resulting scale, read from the most recently
 * awakened instance, or 1 when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI适配：挂在UI画布上，按屏幕宽高比设置CanvasScaler按宽或按高匹配
/// </summary>
public class UIAdaptation : MonoBehaviour
{
    public static UIAdaptation defaultManager;

    private CanvasScaler canvasScaler;

    /// <summary>
    /// 画布相对参考分辨率的缩放
    /// </summary>
    public static float ScaleFactor
    {
        get
        {
            if (defaultManager == null)
            {
                return 1f;
            }
            Vector2 reference = defaultManager.canvasScaler.referenceResolution;
            if (defaultManager.canvasScaler.matchWidthOrHeight >= 0.5f)
            {
                // Adaptation sets the match to either 0 or 1, so the 0.5 threshold picks height
                // for 1. For example, a 2340x1080 screen with a 1920x1080 reference gives 1080 /
                // 1080 = 1.
                return Screen.height / reference.y;
            }
            return Screen.width / reference.x;
        }
    }

    void Awake()
    {
        defaultManager = this;
        canvasScaler = GetComponent<CanvasScaler>();
        Adaptation();
    }

    void OnDestroy()
    {
        if (defaultManager == this)
        {
            defaultManager = null;
        }
    }

    /// <summary>
    /// 屏幕比参考分辨率宽时按高匹配，否则按宽匹配
    /// </summary>
    private void Adaptation()
    {
        Vector2 reference = canvasScaler.referenceResolution;
        float screenAspect = (float)Screen.width / Screen.height;
        float referenceAspect = reference.x / reference.y;
        // Example: a 1920x1080 reference (aspect 1.78) on a 1280x1024 screen (aspect 1.25) gives
        // 0, so the canvas matches width.
        canvasScaler.matchWidthOrHeight = screenAspect >= referenceAspect ? 1f : 0f;
    }
}
