/*
 * Drives one toggle in a role filter bar. Each toggle works in one mode, checked in this order: a
 * level classification, a special choose state, the first all-roles entry, or a single level.
 * Switching on asks roleScript.chooseRole to rebuild the list for that filter and stores what was
 * applied in the matching target field, so turning on a filter equal to the stored target does
 * nothing. Switching off clears that target and swaps the selected and unselected images. The
 * property setters touch both images, so they need Awake to have run, and Clean resets a toggle
 * for reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RoleToggle : MonoBehaviour, IPointerClickHandler
{
    private WhileAllchooseState selfChooseStates = WhileAllchooseState.UnKnown;
    private Image selectedImage;
    private Image unSelectedImage;
    public Toggle roleToggle;
    private bool isLevelClassication;
    private bool isRoleSpecialChooseState;
    public WhileAllchooseState targetChooseState;
    public LevelClassification selfLvC;
    public LevelClassification targetLvC;
    /// <summary>
    /// Starts at -2, which differs from the -1 that Clean gives selfLevel, so the first switch-on
    /// after Clean passes the equality check in DealToggleChooseState; a switch-off sets it to -1
    /// instead.
    /// </summary>
    public int targetLevel = -2;
    private int selfLevels;
    public Role roleScript;
    public bool isRoleToggleOn;
    private bool isFirstAllLevelClassificationRole;
    private bool isChooseAllLevelClassificationRole;

    public bool IsLevelClassificationg
    {
        get
        {
            return isLevelClassication;
        }

        set
        {
            isLevelClassication = value;
        }
    }

    public bool IsRoleSpecialChooseState
    {
        get
        {
            return isRoleSpecialChooseState;
        }

        set
        {
            isRoleSpecialChooseState = value;
        }
    }

    public WhileAllchooseState selfChooseState
    {
        get
        {
            return selfChooseStates;
        }

        set
        {
            selfChooseStates = value;
            // Both labels are shown first, and the switch then sets their text for the four named
            // states; any other value, including UnKnown, hides them again. Images without
            // children are left untouched.
            if (selectedImage.transform.childCount > 0)
                selectedImage.transform.GetChild(0).gameObject.SetActive(true);
            if (unSelectedImage.transform.childCount > 0)
                unSelectedImage.transform.GetChild(0).gameObject.SetActive(true);
            switch (selfChooseStates)
            {
                case WhileAllchooseState.All:
                    if (selectedImage.transform.childCount > 0)
                        selectedImage.GetComponentInChildren<Text>().text = "全部";
                    if (unSelectedImage.transform.childCount > 0)
                         unSelectedImage.GetComponentInChildren<Text>().text = "全部";
                    break;
                case WhileAllchooseState.Owned:
                    if (selectedImage.transform.childCount > 0)
                        selectedImage.GetComponentInChildren<Text>().text = "已拥有";
                    if (unSelectedImage.transform.childCount > 0)
                         unSelectedImage.GetComponentInChildren<Text>().text = "已拥有";
                    break;
                case WhileAllchooseState.Unlock:
                    if (selectedImage.transform.childCount > 0)
                        selectedImage.GetComponentInChildren<Text>().text = "已解锁";
                    if (unSelectedImage.transform.childCount > 0)
                         unSelectedImage.GetComponentInChildren<Text>().text = "已解锁";
                    break;
                case WhileAllchooseState.Lock:
                    if (selectedImage.transform.childCount > 0)
                        selectedImage.GetComponentInChildren<Text>().text = "未解锁";
                    if (unSelectedImage.transform.childCount > 0)
                         unSelectedImage.GetComponentInChildren<Text>().text = "未解锁";
                    break;
                default:
                    if (selectedImage.transform.childCount > 0)
                        selectedImage.transform.GetChild(0).gameObject.SetActive(false);
                    if (unSelectedImage.transform.childCount > 0)
                        unSelectedImage.transform.GetChild(0).gameObject.SetActive(false);
                    break;
            }
        }
    }
    
    public int selfLevel
    {
        get
        {
            return selfLevels;
        }

        set
        {
            selfLevels = value;
            // Only positive levels write the label; zero or negative values, such as the -1 from
            // Clean, leave the previous label text and visibility as they are.
            if (selfLevels > 0)
            {
                if (selectedImage.transform.childCount > 0)
                {
                    selectedImage.transform.GetChild(0).gameObject.SetActive(true);
                    selectedImage.GetComponentInChildren<Text>().text = selfLevels.ToString();
                }
                if(unSelectedImage.transform.childCount > 0)
                {
                    unSelectedImage.transform.GetChild(0).gameObject.SetActive(true);
                    unSelectedImage.GetComponentInChildren<Text>().text = selfLevels.ToString();
                }
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Plays the button sound on every click, whether or not the toggle value changes.
        AudioManager.instance.PlayEffect(SoundType.Button);
    }

    public bool IsRoleToggleOn
    {
        get
        {
            return isRoleToggleOn;
        }

        set
        {
            // Runs DealToggleChooseState on every assignment, even when the value is unchanged.
            isRoleToggleOn = value;
            DealToggleChooseState(isRoleToggleOn);
        }
    }

    public bool IsFirstAllLevelClassificationRole
    {
        get
        {
            return isFirstAllLevelClassificationRole;
        }

        set
        {
            isFirstAllLevelClassificationRole = value;
            // Setting this true also marks the entry as already chosen. When neither other mode is
            // set, its next switch-on skips the all-roles branch and falls to the level branch,
            // which clears the mark; only a later switch-on calls InitEachLevelClassification. The
            // labels get the same text as the All state.
            if (isFirstAllLevelClassificationRole)
            {
                isChooseAllLevelClassificationRole = true;
                if (selectedImage.transform.childCount > 0)
                {
                    selectedImage.transform.GetChild(0).gameObject.SetActive(true);
                    selectedImage.GetComponentInChildren<Text>().text = "全部";
                }
                if (unSelectedImage.transform.childCount > 0)
                {
                    unSelectedImage.transform.GetChild(0).gameObject.SetActive(true);
                    unSelectedImage.GetComponentInChildren<Text>().text = "全部";
                }
            }
        }
    }

    void Awake()
    {
        selectedImage = GameUtility.FindDeepChild<Image>(gameObject, "Image_Selected");
        unSelectedImage = GameUtility.FindDeepChild<Image>(gameObject, "Image_UnSelected");
        roleToggle = gameObject.GetComponent<Toggle>();
        // Every value change is forwarded into IsRoleToggleOn, so both user clicks and code that
        // sets roleToggle.isOn reach DealToggleChooseState.
        roleToggle.onValueChanged.AddListener(this.OnToggleValueChanged);
        // Labels start hidden; the selfChooseState, selfLevel or IsFirstAllLevelClassificationRole
        // setters show them.
        if (selectedImage.transform.childCount > 0)
        {
            selectedImage.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (unSelectedImage.transform.childCount > 0)
        {
            unSelectedImage.transform.GetChild(0).gameObject.SetActive(false);
        }
        

    }

    void OnToggleValueChanged(bool isOn )
    {
        IsRoleToggleOn = isOn;
    }

    public void Clean()
    {
        // isOn is cleared first, while the old mode flags are still set, so if the toggle was on,
        // the value-change listener clears the target of the old mode. IsRoleToggleOn = false then
        // runs again in level mode and writes -1, which the last line turns back into -2.
        roleToggle.isOn = false;
        IsLevelClassificationg = false;
        IsRoleToggleOn = false;
        IsRoleSpecialChooseState = false;
        selfLevel = -1;
        targetLevel = -2;
        targetLvC = LevelClassification.NULL;
    }

    void DealToggleChooseState(bool isOn)
    {
        if (isOn)
        {
            if (IsLevelClassificationg)
            {
                // A filter equal to the stored target returns early, which also skips the image
                // swap at the end of this branch.
                if (selfLvC == targetLvC)
                    return;
                targetLvC = selfLvC;
                if(selfLvC == LevelClassification.AllRole)
                {
                    roleScript.chooseRole.InitEachLevelClassification(selfLvC);                   
                }
                else
                {
                    roleScript.chooseRole.InitEachLevelClassification(selfLvC);
                }
            }
            else if(IsRoleSpecialChooseState)
            {
                if (selfChooseState == targetChooseState)
                    return;
                // UnKnown is never applied, but the images are still swapped.
                if (selfChooseState != WhileAllchooseState.UnKnown)
                {
                    targetChooseState = selfChooseState;
                    roleScript.chooseRole.InitWhileAllchooseState(selfChooseState);
                }
            }
            else if (IsFirstAllLevelClassificationRole && !isChooseAllLevelClassificationRole)
            {
                // Reached only while the mark set by IsFirstAllLevelClassificationRole is clear;
                // it sets the mark and applies the all-roles classification.
                isChooseAllLevelClassificationRole = true;
                roleScript.chooseRole.InitEachLevelClassification(selfLvC);
            }
            else
            {
                // Example: selfLevel 3 with targetLevel -2 stores 3 and calls
                // InitEachLevel(selfLvC, 3); switching on again while the target is still 3
                // returns early. Levels of zero or less never call InitEachLevel.
                isChooseAllLevelClassificationRole = false;
                if (selfLevel == targetLevel)
                    return;
                if (selfLevel > 0)
                {
                    targetLevel = selfLevel;
                    roleScript.chooseRole.InitEachLevel(selfLvC , selfLevel);
                }
            }
            selectedImage.gameObject.SetActive(true);
            unSelectedImage.gameObject.SetActive(false);
        }
        else
        {
            // Only the target of this toggle's current mode is cleared, so the same filter is
            // applied again on the next switch-on.
            isChooseAllLevelClassificationRole = false;
            if (IsLevelClassificationg)
            {
                targetLvC = LevelClassification.NULL;
            }
            else if(IsRoleSpecialChooseState)
            {
                targetChooseState = WhileAllchooseState.UnKnown;
            }
            else
            {                
                targetLevel = -1;
            }
            selectedImage.gameObject.SetActive(false);
            unSelectedImage.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        
    }
}
