/*
 * Shows the player's diamond count, keeps it current through the diamond change event, and opens
 * the shop on its diamond page from the add button. The UI lookups and the click handler are set
 * once in Awake, while the event subscription lives only between OnEnable and OnDisable. Each
 * enable re-reads the count from the player data, since changes published while the widget is
 * inactive are not received.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BrareRa;

public class AssetDiamond : MonoBehaviour,EventListener
{
    private GameObject addBtnGo;            /**< 增加钻石按钮 */
    private Text diamondText;               /**< 钻石框资源显示 */
    
    /**************************************************************
     *  函数名称：Awake
     *  参数：     
     *  返回值： 
     *  描述：   获取UI组件，设置点击打开界面事件。
     ***************************************************************/
    void Awake()
    {
        addBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Add").gameObject;
        diamondText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Number");

        EventTriggerListener.OnClickAddListener(addBtnGo, OnAddClick);
    }
    /**************************************************************
     *  函数名称：OnEnable
     *  参数：     
     *  返回值： 
     *  描述：   更新钻石显示，打开监听事件。
     ***************************************************************/
    void OnEnable()
    {
        RegisterEvent();
        // Subscribing happens first, so a change published after this point replaces the value
        // read here.
        diamondText.text = GamePlayData.GetInstance().PlayerDiamondNummber.ToString();
    }
    /**************************************************************
     *  函数名称：OnDisable
     *  参数：     
     *  返回值： 
     *  描述：   关闭监听钻石的事件。
     ***************************************************************/
    void OnDisable()
    {
        UnRegisterEvent();
    }
    /**************************************************************
    *  函数名称：OnAddClick
    *  参数：
    *  返回值： 
    *  描述：   点击打开商店界面。
    ***************************************************************/
    void OnAddClick()
    {
        UIMainController.GetInstance().Push(UIType.Shop);
        // Uses the same push-then-Init order as the coin widget, but with ShopItemType.Diamond, so
        // the shop opens on diamonds.
        UIWindowManager.GetInstance().GetWindow(UIType.Shop).gameObject.GetComponent<Shop>().Init(ShopItemType.Diamond, false);
    }

    /// <summary>
    ///  隐藏增加钻石按钮
    /// </summary>
    public void HideAddBtn()
    {
        // Nothing in this class shows the button again, so it stays hidden through later disables
        // and enables.
        addBtnGo.gameObject.SetActive(false);
    }
    /**************************************************************
     *  函数名称： RegisterEvent
     *  参数：     
     *  返回值： 
     *  描述：     域管理注册本界面对数字的变化事件监听。
     ***************************************************************/
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<int>("event_Diamond_Change", OnDiamondChange);
    }
    /**************************************************************
     *  函数名称： UnRegisterEvent
     *  参数：     
     *  返回值： 
     *  描述：     域管理移除本界面对数字的变化事件监听。
     ***************************************************************/
    public void UnRegisterEvent()
    {
        // The method group OnDiamondChange on this same object is passed to both registration
        // calls, so removal matches the handler that was added.
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<int>("event_Diamond_Change", OnDiamondChange);
    }
    /**************************************************************
     *  函数名称： OnDiamondChange
     *  参数：     num  数值
     *  返回值： 
     *  描述：     通过监听域管理的Event赋值改变UI的显示。
     ***************************************************************/
    public void OnDiamondChange(int num)
    {
        diamondText.text = num.ToString();
    }
}
