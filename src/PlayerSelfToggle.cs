/*
 * Acts as a tab that swaps between its selected and unselected images and, when turned on, asks
 * PlayerSelfInfo.instance to show the panel named by currentType. The Toggle's onValueChanged
 * feeds the IsToggleOn setter, which runs the visual update, and clicks play the button sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerSelfToggle : MonoBehaviour, IPointerClickHandler
{
    private bool isToggleOn;
    private Image selectedImage;
    private Image unSelectedImage;
    public PlayerSelfInfoType currentType;

    /// <summary>
    /// Setting this always runs OnToggleIsOn, even when the value is unchanged.
    /// </summary>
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

    private Toggle thistoggle;

    private void Awake()
    {
        selectedImage = GameUtility.FindDeepChild<Image>(gameObject, "SelectedImage");
        unSelectedImage = GameUtility.FindDeepChild<Image>(gameObject, "UnSelectedImage");

        thistoggle = gameObject.GetComponent<Toggle>();
        thistoggle.onValueChanged.AddListener(setToggleIson);
    }

    private void setToggleIson(bool ison)
    {
        IsToggleOn = ison;
    }


    void OnToggleIsOn(bool isOn)
    {
        if (isOn)
        {
            selectedImage.gameObject.SetActive(true);
            unSelectedImage.gameObject.SetActive(false);
            // Relies on PlayerSelfInfo's Awake having set instance; only a toggle turning on
            // switches panels.
            PlayerSelfInfo.instance.setCurrentType(currentType);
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
    void Update () {
		
	}
}
