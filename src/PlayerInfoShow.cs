/*
 * Shows the current player's nickname, head sprite, level and experience progress on a panel,
 * reading every value from the GamePlayData singleton. Child widgets are looked up once in Awake.
 * Each enable refreshes the display and subscribes to the nickname and head sprite change events,
 * and each disable unsubscribes, so updates arrive only while the panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoShow : MonoBehaviour ,EventListener
{


    private Text nicknameTxt;
    private Image headSpriteImg;
    private Text Text_Level;
    private Image levelSliderFill;
    private Text Text_LevelExp;

    void Awake()
    {
        nicknameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-NickName");
        headSpriteImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Head");
        Text_Level = GameUtility.FindDeepChild<Text>(gameObject, "Text_Level");
        levelSliderFill = GameUtility.FindDeepChild<Image>(gameObject, "levelSliderFill");
        Text_LevelExp = GameUtility.FindDeepChild<Text>(gameObject, "Text-LevelExp");
    }

    void OnEnable()
    {
        Debug.Log(GamePlayData.GetInstance().PlayerName);
        nicknameTxt.text = GamePlayData.GetInstance().PlayerName;
        Text_Level.text = GamePlayData.GetInstance().PlayerLevel.ToString();
        // At level 30 the bar is drawn full and labelled as max level, without reading levelData
        // for that level.
        if (GamePlayData.GetInstance().PlayerLevel == 30)
        {
            levelSliderFill.fillAmount = 1;
            Text_LevelExp.text = "已满级";
        }
        else
        {
            // Progress is current experience over the levelData entry for the current level, e.g.
            // 150 exp with levelData[5] = 600 gives fill 0.25 and text "150/600"; the float casts
            // keep integer division from truncating the fill to 0.
            levelSliderFill.fillAmount = (float)GamePlayData.GetInstance().PlayerExp / (float)GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().PlayerLevel];
            Text_LevelExp.text = GamePlayData.GetInstance().PlayerExp.ToString() + "/" + GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().PlayerLevel];
        }	
        RegisterEvent();
        // The nickname was already set above, but the head sprite is only set here or when its
        // change event fires.
        OnHeadSpriteChanged();
    }

    void OnDisable()
    {
        UnRegisterEvent();
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_NickName_Change", OnNickNameChanged);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_HeadSprite_Change", OnHeadSpriteChanged);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_NickName_Change", OnNickNameChanged);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_HeadSprite_Change", OnHeadSpriteChanged);
    }

    void OnNickNameChanged()
    {
        nicknameTxt.text = GamePlayData.GetInstance().PlayerName;
    }

    void OnHeadSpriteChanged()
    {
        headSpriteImg.sprite = UIResourceManager.GetInstance().GetHeadSprite(GamePlayData.GetInstance().SelectedPlayerID);
    }

}
