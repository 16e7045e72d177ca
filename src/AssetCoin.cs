/*
 * Shows the player's coin count in a UI widget and opens the shop on its coin page when the add
 * button is clicked. Awake looks up the button and number text once and wires the click. OnEnable
 * then subscribes to the coin change event and fills the text from the stored player data, and
 * OnDisable unsubscribes, so the widget listens only while it is active. While active, each int
 * published under the coin change event name overwrites the text directly, so the shown number is
 * whatever was last published or read on enable.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareRa;

public class AssetCoin : MonoBehaviour,EventListener {

    private GameObject addBtnGo;            /**< 添加金币按钮 */
    private Text coinText;                  /**< 金币数量Text */

    /**************************************************************
    *  函数名称： Awake
    *  参数：     
    *  返回值： 
    *  描述：     引用UI组件。
    ***************************************************************/
    void Awake()
    {
        addBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Add").gameObject;
        coinText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Number");

        EventTriggerListener.OnClickAddListener(addBtnGo, OnAddClick);
    }
    /**************************************************************
    *  函数名称： OnEnable
    *  参数：     
    *  返回值： 
    *  描述：   展示金币，打开监听事件。
    ***************************************************************/
    void OnEnable()
    {
        // Events published while the widget is disabled are not received, so the stored count is
        // read again on every enable to catch up.
        RegisterEvent();
        coinText.text = GamePlayData.GetInstance().PlayerCoinNumber.ToString();
    }
    /**************************************************************
     *  函数名称： OnDisable
     *  参数：     
     *  返回值： 
     *  描述：     关闭监听事件。
     ***************************************************************/
    void OnDisable()
    {
        UnRegisterEvent();
    }
    /**************************************************************
     *  函数名称： HideAddBtn
     *  参数：     
     *  返回值： 
     *  描述：     隐藏添加Gold（金币）的按钮。
     ***************************************************************/
    public void HideAddBtn()
    {
        // Hiding lasts for this instance: nothing in this class shows the button again, not even
        // OnEnable.
        addBtnGo.gameObject.SetActive(false);
    }
    /**************************************************************
     *  函数名称： OnAddClick
     *  参数：     
     *  返回值： 
     *  描述：     点击添加Gold（金币）的按钮后，商店窗口切换到Gold页。
     ***************************************************************/
    void OnAddClick()
    {
        // Push runs before GetWindow and Init, so the shop is opened first and then switched to
        // its coin page, with false passed as Init's second argument.
        UIMainController.GetInstance().Push(UIType.Shop);
        UIWindowManager.GetInstance().GetWindow(UIType.Shop).gameObject.GetComponent<Shop>().Init(ShopItemType.Coin, false);
    }

    /**************************************************************
     *  函数名称： RegisterEvent
     *  参数：     
     *  返回值： 
     *  描述：     域管理注册本界面对数字的变化事件监听。
     ***************************************************************/
    public void RegisterEvent()
    {
        // The event name must match the publisher's string exactly, and UnRegisterEvent uses the
        // same name and handler so the two calls cancel out.
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<int>("event_Coin_Change", OnCoinChange);
    }
    /**************************************************************
     *  函数名称： UnRegisterEvent
     *  参数：     
     *  返回值： 
     *  描述：     域管理移除本界面对数字的变化事件监听。
     ***************************************************************/
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<int>("event_Coin_Change", OnCoinChange);
    }
    /**************************************************************
     *  函数名称： OnCoinChange
     *  参数：     num  数值
     *  返回值： 
     *  描述：     通过监听域管理的Event赋值改变UI的显示。
     ***************************************************************/
    public void OnCoinChange(int num)
    {
        coinText.text = num.ToString();
    }
}
