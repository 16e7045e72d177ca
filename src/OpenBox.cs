/*
 * Shows what came out of an opened box: six fixed slots appear only for nonzero counts, plus an
 * optional role slot. The number of visible slots sets the height of the content panel. A given
 * role that is not yet owned is added to the owned list at once, and the role screen is refreshed
 * if it is showing. The Close handler reads isGetRole and isGetNewRole only when it is clicked, so
 * it sees the values set at the end of initBoxContent and opens a purchase-success or runes window
 * to match.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareRa;

public class OpenBox : UIBaseWindow
{
    GameObject BoxContent;
    GameObject Content;
    GameObject Effect;
    GameObject RA;
    GameObject RB;
    GameObject RC;
    GameObject RD;
    GameObject RR;
    GameObject RS;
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
    /// roleID -1 means no role; any zero count hides its slot.
    /// </summary>
    public void initBoxContent(int ra, int rb, int rc, int rd, int rr, int rs,int roleID)
    {
        isGetNewRole = false;
        isGetRole = false;
        BoxContent = GameUtility.FindDeepChild(gameObject, "BoxContent").gameObject;
        Content = GameUtility.FindDeepChild(gameObject, "Content").gameObject;
        Effect = GameUtility.FindDeepChild(gameObject, "Effect").gameObject;
        RA = GameUtility.FindDeepChild(gameObject, "RA").gameObject;
        RB = GameUtility.FindDeepChild(gameObject, "RB").gameObject;
        RC = GameUtility.FindDeepChild(gameObject, "RC").gameObject;
        RD = GameUtility.FindDeepChild(gameObject, "RD").gameObject;
        RR = GameUtility.FindDeepChild(gameObject, "RR").gameObject;
        RS = GameUtility.FindDeepChild(gameObject, "RS").gameObject;
        RoleGO = GameUtility.FindDeepChild(gameObject, "Role").gameObject;
        Button_Close = GameUtility.FindDeepChild(gameObject, "Button_Close").gameObject;
        Close = GameUtility.FindDeepChild(gameObject, "Close").gameObject;  


        Effect.SetActive(true);  

        // Button_Close only pops this window, while Close also goes on to the role follow-up
        // window.
        EventTriggerListener.Get(Button_Close).onClick = (pos, go) =>
        {
            UIMainController.GetInstance().Pop();      
        };
        EventTriggerListener.Get(Close).onClick = (pos, go) =>
        {
            UIMainController.GetInstance().Pop();
            // The lambda reads the fields at click time rather than when it is registered, so the
            // flags set later in initBoxContent are the ones tested here.
            if (isGetRole)
            {
                // A role that was new before this box leads to BuySuccess, and an owned one leads
                // to GetRunes. Each window is pushed before GetWindow fetches it for Init.
                if (isGetNewRole)
                {
                    UIMainController.GetInstance().Push(UIType.BuySuccess);
                    UIWindowManager.GetInstance().GetWindow(UIType.BuySuccess).GetComponent<BuySuccess>().Init(roleID);
                }
                else
                {
                    UIMainController.GetInstance().Push(UIType.GetRunes);
                    UIWindowManager.GetInstance().GetWindow(UIType.GetRunes).GetComponent<GetRunes>().Init(roleID, null);
                }
            }
        };

        Button_Close.SetActive(false);
        Close.SetActive(false);
        var ps = Effect.GetComponent<ParticleSystem>();
        effectDuration = ps.duration;

        // Every slot is hidden first, so a window that is reused shows only the items from this
        // call.
        RA.SetActive(false);
        RB.SetActive(false);
        RC.SetActive(false);
        RD.SetActive(false);
        RR.SetActive(false);
        RS.SetActive(false);
        RoleGO.SetActive(false);
        Content.SetActive(false);
        Content.SetActive(true);
        Button_Close.SetActive(true);
        Close.SetActive(true);
        // ct counts the visible slots, from 0 up to 7.
        var ct = 0;
        if (ra != 0)
        {
            ct++;
            RA.SetActive(true);
            RA.transform.FindChild("num").GetComponent<Text>().text = "x" + ra + "";
        }
        if (rb != 0)
        {
            ct++;
            RB.SetActive(true);
            RB.transform.FindChild("num").GetComponent<Text>().text = "x" + rb + "";
        }
        if (rc != 0)
        {
            ct++;
            RC.SetActive(true);
            RC.transform.FindChild("num").GetComponent<Text>().text = "x" + rc + "";
        }
        if (rd != 0)
        {
            ct++;
            RD.SetActive(true);
            RD.transform.FindChild("num").GetComponent<Text>().text = "x" + rd + "";
        }
        if (rr != 0)
        {
            ct++;
            RR.SetActive(true);
            RR.transform.FindChild("num").GetComponent<Text>().text = "x" + rr + "";
        }
        if (rs != 0)
        {
            ct++;
            RS.SetActive(true);
            RS.transform.FindChild("num").GetComponent<Text>().text = "x" + rs + "";
        }
        if (roleID != -1)
        {
            ct++;
            RoleGO.SetActive(true);
            Debug.LogError(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(roleID).name);
            // The icon comes from the role's name field and the label from its human_name.
            RoleGO.transform.FindChild("RoleIcon").GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRoleSprite(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(roleID).name);
            RoleGO.transform.FindChild("RoleName").GetComponent<Text>().text = GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(roleID).human_name;
        }
        // The panel is 460 tall only when all seven slots show, meaning all six counts are nonzero
        // and a role is given. For example, five counts plus a role gives ct 6 and a height of
        // 323. An x of 0 in sizeDelta makes the width follow the anchors' span.
        if (ct >= 7)
        {
            Content.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 460);
        }
        else
        {
            Content.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 323);
        }
        if (roleID !=-1)
        {
            isGetRole = true;
            // Ownership is checked before AddNewHaveRole. A second box with the same role
            // therefore finds it owned and routes Close to GetRunes.
            if (!GamePlayData.GetInstance().GetOwnRoleList().Contains(roleID))
            {
                GamePlayData.GetInstance().AddNewHaveRole(roleID);
                isGetNewRole = true;
                // The role screen is refreshed only when its instance exists and is active, with
                // RecoveryAllRole running before Init.
                if (Role.instacne != null && Role.instacne.gameObject.activeSelf)
                {
                    RoleManager.GetInstance().RecoveryAllRole();
                    Role.instacne.Init(ROLE_INIT_TYPE.ONLY_SHOW);
                }
            }
            // The role is reported only when RoleManager has an entry for roleID; otherwise the
            // report is skipped.
            if (RoleManager.GetInstance().AllRoleItem.ContainsKey(roleID))
            {
                var roleName = RoleManager.GetInstance().AllRoleItem[roleID].roleInfo.human_name;
                DataAnalysisHelper.OpenBoxGetRole(roleName);
            }
        }
    }
    void Update()
    {
        
    }
}
