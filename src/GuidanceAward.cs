/*
 * Shows a reward popup built from a JSON object of item ids and counts, plus optional coin and
 * diamond amounts. initBoxContent looks up its child objects by name on every call, adds one row
 * per reward under Content, and sets both close controls to pop the window. After the pop, the
 * handlers run a level-up check if a MainInterface instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using BrareRa;

public class GuidanceAward : UIBaseWindow
{
    GameObject BoxContent;
    GameObject Content;
    GameObject Effect;
    GameObject RoleGO;
    GameObject Button_Close;
    GameObject Close;
    
    private float effectDuration;

    bool isGetRole;
    bool isGetNewRole;
    void Start()
    {
        
    }
    /// <summary>
    /// kna must be a JSON object whose keys are numeric ids and whose values are counts. For
    /// example, {"3":2} gives one row: id 3 picks the icon and the label reads "x2".
    /// </summary>
    public void initBoxContent(string kna,int addCoin, int addDiamon)
    {
        isGetNewRole = false;
        isGetRole = false;
        BoxContent = GameUtility.FindDeepChild(gameObject, "BoxContent").gameObject;
        Content = GameUtility.FindDeepChild(gameObject, "Content").gameObject;
        Effect = GameUtility.FindDeepChild(gameObject, "Effect").gameObject;
        var awards = JsonMapper.ToObject(kna);
        // Each key goes through Convert.ToInt32, so a key that is not numeric throws
        // FormatException and stops building the rows.
        foreach (string a in awards.Keys)
        {
            var item = GameObject.Instantiate(UIResourceManager.GuidanceAwardItem);

            var icon = item.transform.FindChild("Icon").GetComponent<Image>();
            var id = System.Convert.ToInt32(a);
            Debug.LogError(id+"PropIdPropIdPropIdPropId");
            // The id is not used as a shop key directly: it is first mapped through
            // GetPropGetItemToId, and the iconString of that shop entry names the sprite.
            icon.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(GamePlayData.GetInstance().GetAllshopInfo()[GamePlayData.GetInstance().GetPropGetItemToId()[id]].iconString);

            item.transform.FindChild("num").GetComponent<Text>().text = "x" + (int)awards[a] + "";

            // Passing false keeps the prefab's local layout under Content instead of keeping its
            // world position.
            item.transform.SetParent(Content.transform,false);
        }
        // A zero amount adds no row; any other amount, negative included, adds one.
        if (addCoin != 0)
        {
            var item = GameObject.Instantiate(UIResourceManager.GuidanceAwardItem);

            var icon = item.transform.FindChild("Icon").GetComponent<Image>();
            
            icon.sprite = UIResourceManager.GetInstance().GetDailyTaskItemSprite("coin");
        
            item.transform.FindChild("num").GetComponent<Text>().text = "x" + addCoin + "";

            item.transform.SetParent(Content.transform, false);
        }
        if (addDiamon != 0)
        {
            var item = GameObject.Instantiate(UIResourceManager.GuidanceAwardItem);

            var icon = item.transform.FindChild("Icon").GetComponent<Image>();

            icon.sprite = UIResourceManager.GetInstance().GetDailyTaskItemSprite("diamond");
          
            item.transform.FindChild("num").GetComponent<Text>().text = "x" + addDiamon + "";

            item.transform.SetParent(Content.transform, false);
        }
        Button_Close = GameUtility.FindDeepChild(gameObject, "Button_Close").gameObject;
        Close = GameUtility.FindDeepChild(gameObject, "Close").gameObject;


        Effect.SetActive(true);  

        // Both close controls share this behaviour: the popup is popped first, and only then does
        // the level-up check run.
        EventTriggerListener.Get(Button_Close).onClick = (pos, go) =>
        {
            UIMainController.GetInstance().Pop();      
            if(MainInterface.instance!=null)
            {
                MainInterface.instance.CheckIsLevelUp();
            }
        };
        EventTriggerListener.Get(Close).onClick = (pos, go) =>
        {
            UIMainController.GetInstance().Pop();
            if (MainInterface.instance != null)
            {
                MainInterface.instance.CheckIsLevelUp();
            }
        };

        Button_Close.SetActive(false);
        Close.SetActive(false);
        // Effect must carry a ParticleSystem, or ps is null and reading its duration throws.
        var ps = Effect.GetComponent<ParticleSystem>();
        effectDuration = ps.duration;

        // Turning Content off and on again runs OnDisable and then OnEnable on it and its
        // children, after the new rows are parented.
        Content.SetActive(false);
        Content.SetActive(true);
        Button_Close.SetActive(true);
        Close.SetActive(true);   
    }
    void Update()
    {
        
    }
}
