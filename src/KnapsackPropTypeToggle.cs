/*
 * Acts as one category tab in the bag. The Toggle's onValueChanged feeds IsToggleOn, which swaps
 * the selected and unselected images and, when switched on, asks Knapsack.instance to handle
 * PropType. PropType therefore has to be assigned before the tab is first selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KnapsackPropTypeToggle : MonoBehaviour,IPointerClickHandler {

	private bool 		isToggleOn;
	private KnapsackProp 	propType;
	private Image			 selectedImage;
	private Image			unSelectedImage;

	private Toggle thistoggle;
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
	void Awake()
	{
		selectedImage = GameUtility.FindDeepChild<Image>(gameObject,"SelectedImage");
		unSelectedImage =GameUtility.FindDeepChild<Image>(gameObject,"UnSelectedImage");
		thistoggle 		=gameObject.GetComponent<Toggle>();
		thistoggle.onValueChanged.AddListener(setToggleIson);
	}

	void setToggleIson(bool ison)
	{
		IsToggleOn = ison;
	}
	private void OnToggleIsOn(bool isOn)
	{
		if(isOn)
		{
			selectedImage.gameObject.SetActive(true);
			unSelectedImage.gameObject.SetActive(false);
			Knapsack.instance.DealChooseKnapsackPropTypeState(this.PropType);
		}
		else
		{
			selectedImage.gameObject.SetActive(false);
			unSelectedImage.gameObject.SetActive(true);
		}
	}

	#region IPointerClickHandler implementation

	public void OnPointerClick (PointerEventData eventData)
	{
		// This only plays the click sound, because the category switch is driven by the toggle's
		// value change.
		AudioManager.instance.PlayEffect(SoundType.Button);
		
	}

	#endregion
	void Update()
	{

	}
}
