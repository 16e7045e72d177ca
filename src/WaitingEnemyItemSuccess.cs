/*
 * Drives one player slot while waiting and loading. Awake finds the child widgets by name and
 * hides them. Init fills the slot from a FriendData record: name, level, place, flag, role
 * skeleton, team icon and skill icons. InitWithoutFriendData instead shows a generic role skeleton
 * at zero scale, which ShowQuestiongMark later reveals tinted black. ShowLoadingSlider reveals the
 * progress bar, and UpdateGameLoadingStep advances it.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class WaitingEnemyItemSuccess : MonoBehaviour
{
	GameObject circleObj;
	Text nameTxt;
	Text regionTxt;
	Image countryImg;
	public bool isLastOne;
	SkeletonDataAsset dataAsset;
	SkeletonAnimation player_Self;
	[HideInInspector]
	public FriendData selfData;
	[HideInInspector]
	public int photondId;
	string place;
	Image playerTeam;

    Image Image_WaitingEnemy_Frame;
	Text Text_LoadingStep;
	Image Image_Loading;
	/// <summary>
	/// Last step accepted by UpdateGameLoadingStep; Init resets it to 0.
	/// </summary>
	int loadingStep;
    SkeletonAnimation Image_WaitingEnemy;
    Text Text_Level;

    bool isNotNeedPlayedCardOut;
    GameObject Image_RoleSkill1;
    GameObject Image_RoleSkill2;
    GameObject Image_RoleSkill3;
    #region property
    public GameObject CircleObj {
        get {
            return circleObj;
        }

        set {
            circleObj = value;
        }
    }

    public bool IsLastOne {
        get {
            return isLastOne;
        }

        set {
            isLastOne = value;
        }
    }

    public bool IsNotNeedPlayedCardOut {
        get {
            return isNotNeedPlayedCardOut;
        }

        set {
            isNotNeedPlayedCardOut = value;
        }
    }
    #endregion

    // Use this for initialization
    void Awake ()
	{
        nameTxt = GameUtility.FindDeepChild<Text> (this.gameObject, "Text_NickName");
		regionTxt = GameUtility.FindDeepChild<Text> (this.gameObject, "Text_Region");
		countryImg = GameUtility.FindDeepChild<Image> (this.gameObject, "Image_Country");
		player_Self = GameUtility.FindDeepChild<SkeletonAnimation> (this.gameObject, "Player_InChoose");
		playerTeam = GameUtility.FindDeepChild<Image> (this.gameObject, "Image_Team");
		Image_WaitingEnemy_Frame = GameUtility.FindDeepChild<Image> (this.gameObject,"Image_WaitingEnemy_Frame");
		player_Self.gameObject.SetActive (false);
        Text_Level = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_Level");
		Image_Loading = GameUtility.FindDeepChild<Image> (this.gameObject,"Image_Loading");
		Text_LoadingStep = GameUtility.FindDeepChild<Text> (this.gameObject,"Text_LoadingStep");
		// The slot starts with the loading bar hidden at 0 %, so progress stays invisible until
		// ShowLoadingSlider runs.
		Text_LoadingStep.enabled = false;
		Image_Loading.transform.parent.gameObject.SetActive(false);
		Image_Loading.fillAmount = 0;
		Text_LoadingStep.text = (int)(Image_Loading.fillAmount * 100) + " %";
		
		playerTeam.enabled = false;
		nameTxt.transform.parent.gameObject.SetActive (false);
		Image_WaitingEnemy = GameUtility.FindDeepChild<SkeletonAnimation>(this.gameObject, "Image_WaitingEnemy");
        Image_WaitingEnemy.gameObject.SetActive(false);
        Image_RoleSkill1 = GameUtility.FindDeepChild(this.gameObject, "Image_RoleSkill1").gameObject;
        Image_RoleSkill2 = GameUtility.FindDeepChild(this.gameObject, "Image_RoleSkill2").gameObject;
        Image_RoleSkill3 = GameUtility.FindDeepChild(this.gameObject, "Image_RoleSkill3").gameObject;
        Image_RoleSkill1.gameObject.SetActive(false);
        Image_RoleSkill2.gameObject.SetActive(false);
        Image_RoleSkill3.gameObject.SetActive(false);
    }

    public void InitWithoutFriendData()
    {
        IsNotNeedPlayedCardOut = true;
        if (circleObj != null)
        {
            circleObj.gameObject.SetActive(false);
        }
        this.gameObject.GetComponent<DOTweenAnimation>().DORestart(false);
        Image_WaitingEnemy.gameObject.SetActive(true);
        // Zero scale keeps the role model invisible until ShowQuestiongMark sets the scale to 45.
        Image_WaitingEnemy.transform.localScale = Vector3.zero;
        // Role id 1 supplies both the skeleton asset and its skin name.
        SkeletonDataAsset temp = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(GamePlayData.GetInstance().GetRoleItembyId(1).roleInfo.name);
        ChangeRoleModel(temp,UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(GamePlayData.GetInstance().GetRoleItembyId(1).roleInfo.name));
    }

    public void ChangeRoleModel(SkeletonDataAsset dataAssetw ,string skinName = "")
    {
        Image_WaitingEnemy.skeletonDataAsset = dataAssetw;
        Image_WaitingEnemy.initialSkinName = skinName;
        // Passing true to Initialize rebuilds the Spine skeleton, so the newly assigned asset and
        // skin take effect.
        Image_WaitingEnemy.Initialize(true);
    }
    public void SetMaterialColor()
    {
        // Renderer.materials returns this renderer's own material instances, so setting _Color to
        // black tints only this model.
        foreach (Material item in Image_WaitingEnemy.gameObject.GetComponent<Renderer>().materials)
        {
            item.SetColor("_Color",Color.black);
        }
    }
    public void ShowQuestiongMark()
    {
        Image_WaitingEnemy.transform.localScale = Vector3.one* 45f;
        SetMaterialColor();
    }

    public void Init (FriendData fdata,bool isRoomInvite = false, bool isPlayAnimation = false)
	{
        IsNotNeedPlayedCardOut = true;
        nameTxt.transform.parent.gameObject.SetActive (true);
		Image_WaitingEnemy.gameObject.SetActive(false);
		loadingStep = 0;
		if (!isRoomInvite) {
			playerTeam.enabled = false;
		}
	    selfData = fdata;
        if (circleObj != null)
        {
            circleObj.gameObject.SetActive(false);
        }
        string country = selfData.country;
        if(!GamePlayData.GetInstance ().getEnsignDict ().ContainsKey(country))
        {
            country = "中国";
        }
        countryImg.sprite = Resources.Load<GameObject> ("Game/ensign/" + GamePlayData.GetInstance ().getEnsignDict ()[country]).GetComponent<SpriteRenderer> ().sprite;
		if (country == "中国") 
		{
			// For the default country, a null or empty region falls back to the country string;
			// other countries show the country.
			if (selfData.region!=null&&selfData.region!=string.Empty) {
				place = selfData.region;
			} else {
				place = selfData.country;
			}
		}
		else if (country!="中国") 
		{
			place = selfData.country;
		}
		
		regionTxt.text = place;
		nameTxt.text = selfData.name;
        Text_Level.text = "等级：" + selfData.level.ToString();
        ChangeRoleSkeleton (selfData.selectedRoleId);

		// The team icon is set only in the two team modes and only when the slot is not a room
		// invite. With a room invite, the icon's enabled state is left as it was.
		if (GamePlayData.GetInstance ().GetGameMode () == GameMode.team|| GamePlayData.GetInstance ().GetGameMode () == GameMode.teamFriend) {
			if (!isRoomInvite) {
				InitTeamMessage (selfData.playerTeam);
			}
		}

        // The entry tween replays only when requested and the mode is singleFriend.
        if (isPlayAnimation && GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
        {
            this.gameObject.GetComponent<DOTweenAnimation>().DORestart(false);
        }

        DealSkillInfo(Image_RoleSkill1, fdata.skill1);
        DealSkillInfo(Image_RoleSkill2, fdata.skill2);
        DealSkillInfo(Image_RoleSkill3, fdata.skill3);
        Debug.LogError(fdata.ladderID+ "fdata.ladderIDfdata.ladderIDfdata.ladderID");
    }

    private void DealSkillInfo(GameObject icon,SkillType skill)
    {
        icon.gameObject.SetActive(true);
        // Compares the enum's underlying value, so a skill of 0 or below hides the whole icon.
        // Otherwise the second child shows the icon looked up by the enum's name.
        if (skill > 0)
        {
            icon.transform.GetChild(1).gameObject.SetActive(true);
            icon.transform.GetChild(1).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSkillIcon(skill.ToString());
        }
        else
        {
            icon.gameObject.SetActive(false);
        }
    }

    public void ShowLoadingSlider()
    {
        Text_LoadingStep.enabled = true;
        Image_Loading.transform.parent.gameObject.SetActive(true);
    }

    int changSteps;
    public void UpdateGameLoadingStep(int step)
    {
        // Two guards keep the bar from going back: steps below the last accepted one are ignored,
        // and so is any value below the last percentage shown.
        if(step < loadingStep)
        {
            return;
        }
        // Each step is worth 25 points plus an integer jitter from -10 to 9, because Random.Range
        // excludes its int upper bound. Step 2 gives 40 to 59, step 3 gives 65 to 84, and step 4
        // gives 90 to 109. So only step 4 or above passes 88 and snaps the bar to 100 %.
        int temp = step * 25 + Random.Range(-10, 10);
        if(changSteps > temp)
        {
            return;
        }
        if(temp > 88)
        {
            temp = 100;
            loadingStep = step;
            Image_Loading.fillAmount = 1;
            Text_LoadingStep.text = (int)(Image_Loading.fillAmount * 100) + " %";
        }
        else
        {
            Image_Loading.fillAmount = temp / 100f;
            Text_LoadingStep.text = (int)(Image_Loading.fillAmount * 100) + " %";
            loadingStep = step;
            changSteps = temp;
        }

    }

    public void InitTeamMessage(Team team){
		if (team != Team.single) {
			playerTeam.enabled = true;
			// Team.single leaves the icon untouched; any other team picks the icon by whether it
			// is the left team.
			playerTeam.sprite = UIResourceManager.GetInstance ().GetMatchingTeamIcon (team == Team.left);
		}
	}

	void ChangeRoleSkeleton(int selectRoleId)
	{
		player_Self.gameObject.SetActive (true);
		// The role info is looked up by id for its name, which selects both the skeleton asset and
		// the skin.
		dataAsset = UIResourceManager.GetInstance ().GetRoleSkeletonDataAsset (GamePlayData.GetInstance ().getSelectedRolePlayerInfoByID (selectRoleId).name);
		player_Self.skeletonDataAsset = dataAsset;
		player_Self.initialSkinName= UIResourceManager.GetInstance ().GetRoleSkeletonDataAssetSkinName (GamePlayData.GetInstance ().getSelectedRolePlayerInfoByID (selectRoleId).name);
		player_Self.Initialize (true);
	}

	public void InitTeamFrame(bool isSelf){
	}

	// Update is called once per frame
	void Update () {

	}
}
