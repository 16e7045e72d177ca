/*
 * Shows one bag entry as a Unity Toggle. Awake finds its child widgets and subscribes to the
 * toggle, and Init fills the icon, the count and an optional duration label from a
 * KnapsackItemInfo. Every toggle change then flows through IsToggleOn, which swaps the selected
 * and unselected images. When the entry turns on, it passes its info to Knapsack.instance to show
 * this prop, so Init has to run before the toggle can be switched on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KnapsackItem : MonoBehaviour, IPointerClickHandler
{

	private KnapsackProp	propType;
	public KnapsackItemInfo kii;
	private Image			knapsackItemImage;
	private Text			knapsackItemNumText;
	public Toggle 			propToggle;
	private bool 			isToggleOn=false;
	private Image			selectedImage;
	private Image			unSelectedImage;

	private Text 			Text_Times;

	public KnapsackProp PropType
	{
		get
		{
			return propType;
		}
		set
		{
			propType = value;
		}
	}

	public bool IsToggleOn
	{
		get
		{
			return isToggleOn;
		}

		set
		{
			// Setting the property from code runs the same image swap and Knapsack notification as
			// a user click, because the toggle listener also goes through here.
			isToggleOn = value;
			OnToggleIsOn(isToggleOn);
		}
	}
	private void Awake()
	{
		knapsackItemImage 		= GameUtility.FindDeepChild<Image>(gameObject,"Image_Icon");
		knapsackItemNumText 	= GameUtility.FindDeepChild<Text>(gameObject,"Text_PropNum");
		propToggle 			= gameObject.GetComponent<Toggle>();
		Text_Times 				= GameUtility.FindDeepChild<Text>(gameObject,"Text_Times");

		selectedImage			= GameUtility.FindDeepChild<Image>(gameObject,"SelectedImage");
		unSelectedImage			= GameUtility.FindDeepChild<Image>(gameObject,"UnSelectedImage");
		// The label is hidden by default, and Init shows it only for the three double-experience
		// kinds.
		Text_Times.gameObject.SetActive(false);

		propToggle.onValueChanged.AddListener(OnToggleValueChanged);
	}

	public void Init(KnapsackItemInfo kii)
	{
		this.PropType 			= kii.knapsackPpropEnum;
		this.kii 				= kii;
		knapsackItemNumText.text= kii.knapsackPropNum + "";
		knapsackItemImage.sprite= UIResourceManager.GetInstance().GetKnapsackItemSprite(kii.iconString);	
		// The label is reset before the checks so that an entry initialised again with another
		// prop does not keep the old duration label.
		Text_Times.gameObject.SetActive(false);

		if(kii.knapsackPpropEnum == KnapsackProp.DoubleExp_Day3)
		{
			Text_Times.gameObject.SetActive(true);
			Text_Times.text = "(3日)";
		}
		if(kii.knapsackPpropEnum == KnapsackProp.DoubleExp_Day7)
		{
			Text_Times.gameObject.SetActive(true);
			Text_Times.text = "(7日)";
		}
		if(kii.knapsackPpropEnum == KnapsackProp.DoubleExp_Times)
		{
			Text_Times.gameObject.SetActive(true);
			Text_Times.text = "(10场)";
		}
	}

	// 设置Toggle状态变化响应
	private void OnToggleValueChanged(bool isOn)
	{
		IsToggleOn = isOn;
	}
	private void OnToggleIsOn(bool isOn)
	{
		if(isOn)
		{
			selectedImage.gameObject.SetActive(true);
			unSelectedImage.gameObject.SetActive(false);
			Knapsack.instance.ChoosePropItemShowPropInfo(kii);
		}
		else
		{
			selectedImage.gameObject.SetActive(false);
			unSelectedImage.gameObject.SetActive(true);
		}
	}
	//父物体被关掉时这里要注意要把自己移出去组
	public void SetToggleGroupOut()
	{
		this.gameObject.SetActive(false);
		propToggle.group = null;
	}


	#region IPointerClickHandler implementation

	public void OnPointerClick (PointerEventData eventData)
	{
		// This only plays the click sound, because selection arrives through the toggle's
		// onValueChanged.
		AudioManager.instance.PlayEffect(SoundType.Button);
	}

	#endregion
}
