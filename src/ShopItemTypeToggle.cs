/*
 * Drives one shop category tab. The Toggle found in Awake feeds IsToggleOn, which swaps the
 * selected and unselected images and, when turned on, asks Shop to show the category held in
 * ShopType. Clicks only add a button sound.
 */
using DG.Tweening;
using BrareRa;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopItemTypeToggle : MonoBehaviour, IEventSystemHandler, IPointerClickHandler
{
    private bool isToggleOn;
    private ShopItemType shopType;
    private Image selectedImage;
    private Image unSelectedImage;
    public Toggle thistoggle;

    public bool IsToggleOn
    {
        get
        {
            return isToggleOn;
        }
        set
        {
            isToggleOn = value;
            OnToggleIsOn(isToggleOn);
        }
    }
    /// <summary>
    /// Must be assigned before the tab is switched on, since it is read at that moment.
    /// </summary>
    public ShopItemType ShopType
    {
        get
        {
            return shopType;
        }

        set
        {
            shopType = value;
        }
    }

    //初始化
    void Awake()
    {
        selectedImage = GameUtility.FindDeepChild<Image>(gameObject, "SelectedImage");
        unSelectedImage = GameUtility.FindDeepChild<Image>(gameObject, "UnSelectedImage");
        thistoggle = gameObject.GetComponent<Toggle>();
        // Every value change, on or off, goes through the property so the images always match the
        // Toggle.
        thistoggle.onValueChanged.AddListener(delegate(bool ison)
        {
            setToggleIson(ison);
        });
    }

    private void setToggleIson(bool ison)
    {
        IsToggleOn = ison;
    }

    //改变toggle选中状态时调用
    private void OnToggleIsOn(bool isOn)
    {
        if (isOn)
        {
            selectedImage.gameObject.SetActive(true);
            unSelectedImage.gameObject.SetActive(false);
            // Called only on selection, so deselecting a tab never notifies Shop.
            Shop.instance.DealChooseShopTypeState(ShopType);   
        }
        else
        {
            selectedImage.gameObject.SetActive(false);
            unSelectedImage.gameObject.SetActive(true);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
    }
}
