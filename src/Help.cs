/*
 * Pages through help images, each paired with a rule text. Awake finds the child widgets and wires
 * the three buttons. Init runs whenever the window is entered or re-enabled: it resets to the
 * first page and reloads the sprites. The left and right handlers step the shared index, wrapping
 * at both ends, and show the sprite and the stringList entry at that index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Help : UIBaseWindow
{
    private GameObject clostBtn;

    private GameObject goLeftBtn;

    private GameObject goRightBtn;

    private int index;

    private Image helpSprite;

    private Text txtRule;

    /// <summary>
    /// Read with the same index as the sprites, so it needs at least as many entries as there are
    /// help sprites.
    /// </summary>
    public List<string> stringList = new List<string>();

    private List<Sprite> allHelpSprite;
    int allHelpSpriteLength;

    private void Awake()
    {
        clostBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        goLeftBtn = GameUtility.FindDeepChild(gameObject, "Button_GoLeft").gameObject;
        goRightBtn = GameUtility.FindDeepChild(gameObject, "Button_GoRight").gameObject;
        helpSprite = GameUtility.FindDeepChild<Image>(gameObject, "Image_Sprite");
        txtRule = GameUtility.FindDeepChild<Text>(gameObject, "Text_Rule");

        EventTriggerListener.OnClickAddListener(clostBtn, OnClickClose);
        EventTriggerListener.OnClickAddListener(goLeftBtn, OnClickGoLeft);
        EventTriggerListener.OnClickAddListener(goRightBtn, OnClickGoRight);
    }

    private void Init()
    {
        index = 0;

        allHelpSprite = UIResourceManager.GetInstance().GetAllHelpSprite();
        helpSprite.sprite = allHelpSprite[index];
        allHelpSpriteLength = allHelpSprite.Count;
        txtRule.text = stringList[index];
    }

    private void OnClickClose()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }

    private void OnClickGoLeft()
    {
        index--;
        // With 4 sprites, going left from index 0 wraps to 3.
        if (index < 0)
        {
            index = allHelpSpriteLength - 1;
        }
        helpSprite.sprite = allHelpSprite[index];
        txtRule.text = stringList[index];
    }

    private void OnClickGoRight()
    {
        index++;
        // Going right from the last index wraps back to 0.
        if (index > allHelpSpriteLength - 1)
        {
            index = 0;
        }
        helpSprite.sprite = allHelpSprite[index];
        txtRule.text = stringList[index];
    }

    public override void OnWindowEnable()
    {
        Init();
    }
    public override void OnWindowEnter()
    {
        Init();
    }
    void Update()
    {
      
    }
}
