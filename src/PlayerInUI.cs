/*
 * Makes the character figure on the player-select screen clickable. Each frame it reads one touch
 * on Android or iPhone, or a left mouse press elsewhere, casts a ray through the front UI camera,
 * and opens the role details window when the ray hits this object's own collider. It also swaps
 * the Spine skin and, inside the role panel, refreshes the material color. Awake stores the latest
 * instance in the static field, and Start must find the camera before Update can raycast.
 */
using UnityEngine;

//玩家选择界面启点上的玩家麋鹿的脚本，用于点击打开对应的窗口
public class PlayerInUI : MonoBehaviour
{
    public int index = 1;
    /// <summary>
    /// Points at whichever instance ran Awake last.
    /// </summary>
    public static PlayerInUI instance;
    public bool isInRolePanel;

    public bool isNotBeBoughtCanClick;
    private Camera UIFrontCamera;
    private bool canClick = true;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UIFrontCamera = GameObject.Find("UI/UICameraFront").gameObject.GetComponent<Camera>();
    }

    public void ChangePlayersSkin(string skinName)
    {
        gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().initialSkinName = skinName;
        // Setting initialSkinName alone does not redraw the figure; Initialize(true) rebuilds the
        // skeleton so the new skin shows.
        gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().Initialize(true);

        //若处于角色详情页面，则更换该麋鹿人物的颜色值
        if (isInRolePanel)
        {
            RoleInfoShow.instacne.SetMaterialColor();
        }
    }

    #region 点击角色进入角色详情页面

    private void OnClickPlayer()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.Role);
        // Init receives the globally selected player ID, not any value stored on this object.
        UIWindowManager.GetInstance().GetWindow(UIType.Role).GetComponent<Role>().Init(GamePlayData.GetInstance().SelectedPlayerID, false);
    }

    #endregion 点击角色进入角色详情页面

    void Update()
    {
        //移动端点击
        if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) && canClick && Input.touchCount == 1)
        {
            #region move mouse
            // Only the first frame of a single-finger touch counts, so holding or dragging does
            // not fire repeatedly.
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                // Clicks do nothing unless the main interface is the current screen, so the figure
                // cannot be clicked through another window.
                if (UIMainController.GetInstance().GetCurrentUIType() != UIType.MainInterface)
                    return;

                Ray ray = UIFrontCamera.ScreenPointToRay(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0));
                RaycastHit rayHit;
                if (Physics.Raycast(ray, out rayHit))
                {
                    if (rayHit.collider.gameObject == this.gameObject)
                    {
                        OnClickPlayer();
                    }
                }
            }
            #endregion move mouse
        }
        else if (Input.GetMouseButtonDown(0) && canClick)//电脑端点击进行判断
        {
            // Same screen check as the touch branch, for mouse input.
            if (UIMainController.GetInstance().GetCurrentUIType() != UIType.MainInterface)
                return;

            Ray ray = UIFrontCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit rayHit;
            if (Physics.Raycast(ray, out rayHit))
            {
                if (rayHit.collider.gameObject == this.gameObject)
                {
                    OnClickPlayer();
                }
            }
        }
    }
}
