/*
 * Removes its GameObject a set number of seconds after it starts.
 */
using UnityEngine;

/// <summary>
/// 挂在特效（结算烟花）上：timer秒后销毁自己
/// </summary>
public class DestroyObj : MonoBehaviour
{
    //存在的时间（秒），预设里设置
    public float timer = 2f;

    void Start()
    {
        Destroy(gameObject, timer);
    }
}
