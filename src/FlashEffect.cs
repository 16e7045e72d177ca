/*
 * Plays a team highlight cutscene over the battle. Start finds the child pieces, saves their world
 * positions, hides them, and turns off the secondary camera. startAnima gives the three figure
 * slots of both teams the Spine skeletons of the current players. It then slides the chosen team's
 * figures in and, when the third move ends, pops in the flash and team banners. AnimaFinish runs
 * 0.4 seconds after the text tween and undoes all of it. Update reads flashBlackCamera.enabled as
 * a shared flag, zooming both cameras out while it is on and back in while it is off.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Peekaboo;
using Spine.Unity;

public class FlashEffect : MonoBehaviour
{

    /// <summary>
    /// Full-width backdrop; it fades in at the start and is made transparent again by AnimaFinish.
    /// </summary>
    private GameObject EffectBG;

    /// <summary>
    /// Parent containers that are searched for the Player_Self1..3 figures; both containers use the
    /// same child names.
    /// </summary>
    private GameObject playerTeamA;
    private GameObject playerTeamB;

    /// <summary>
    /// Figure slot n of a team takes the skeleton of the nth player of that team in leftPlayer or
    /// rightPlayer.
    /// </summary>
    private GameObject playerTeamA1;
    private GameObject playerTeamA2;
    private GameObject playerTeamA3;

    private GameObject playerTeamB1;
    private GameObject playerTeamB2;
    private GameObject playerTeamB3;

    private GameObject teamA;
    private GameObject teamB;

    private GameObject FlashBG;
    private GameObject Flash;
    private GameObject FlashText;

    /// <summary>
    /// World positions saved in Start. AnimaFinish writes them back, so the slide-in tweens can
    /// start from the same place on every run.
    /// </summary>
    private Vector3 playerTeamA1Temp;
    private Vector3 playerTeamA2Temp;
    private Vector3 playerTeamA3Temp;

    private Vector3 playerTeamB1Temp;
    private Vector3 playerTeamB2Temp;
    private Vector3 playerTeamB3Temp;

    private Vector3 teamATemp;
    private Vector3 teamBTemp;

    private Vector3 FlashBGTemp;
    private Vector3 FlashTemp;

    /// <summary>
    /// Local-space targets for DOLocalMove, one for each figure. The figures move by local position
    /// and are restored by world position.
    /// </summary>
    private Vector3 playerTeamA1V = new Vector3(3300, -10, -106);
    private Vector3 playerTeamA2V = new Vector3(2900, -15, -106);
    private Vector3 playerTeamA3V = new Vector3(2500, -20, -106);
    private Vector3 playerTeamB1V = new Vector3(1900, -91, -106);
    private Vector3 playerTeamB2V = new Vector3(2350, -83, -106);
    private Vector3 playerTeamB3V = new Vector3(2800, -75, -106);

    /// <summary>
    /// Anchored UI positions for the Flash and FlashBG pieces, set just before they appear. A is
    /// used for the left team and B for the right team, and only x and y are read.
    /// </summary>
    private Vector3 flashVA = new Vector3(200, 512, 0);
    private Vector3 flashVB = new Vector3(-289, 472, 0);

    /// <summary>
    /// Filled in startAnima from PlayerManager. Only indices 0 to 2 are turned into figures, so any
    /// players past three per team are not drawn.
    /// </summary>
    private List<Player> leftPlayer;
    private List<Player> rightPlayer;


    /// <summary>
    /// Public, but Start replaces it with the scene object named FlashBlackCamera. Its enabled
    /// state also drives the zoom in Update.
    /// </summary>
    public Camera flashBlackCamera;

    /// <summary>
    /// Set to true while a cutscene is running. A new startAnima call that finds it true first runs
    /// AnimaFinish, so the tweens start again from the saved positions and unit scales.
    /// </summary>
    private bool isStartAnim = false;

    /// <summary>
    /// The main camera's size at Start and the zoom-out limit. The limit is twice the original
    /// size, or six times in hunt mode, so an original size of 5 gives a limit of 10, or 30 in
    /// hunt.
    /// </summary>
    private float m_mainCameraOriginalSize=0;
    private float m_mainCameraMaxSize = 0;

    // Use this for initialization
    private void Start()
    {
        // Every lookup below needs the named child to exist. startAnima, Update and AnimaFinish
        // all use these fields, so Start must run before any of them.
        EffectBG = GameUtility.FindDeepChild(gameObject, "EffectBG").gameObject;

        playerTeamA = GameUtility.FindDeepChild(gameObject, "PlayersTeamA").gameObject;
        playerTeamB = GameUtility.FindDeepChild(gameObject, "PlayersTeamB").gameObject;

        playerTeamA1 = GameUtility.FindDeepChild(playerTeamA, "Player_Self1").gameObject;
        playerTeamA2 = GameUtility.FindDeepChild(playerTeamA, "Player_Self2").gameObject;
        playerTeamA3 = GameUtility.FindDeepChild(playerTeamA, "Player_Self3").gameObject;

        playerTeamB1 = GameUtility.FindDeepChild(playerTeamB, "Player_Self1").gameObject;
        playerTeamB2 = GameUtility.FindDeepChild(playerTeamB, "Player_Self2").gameObject;
        playerTeamB3 = GameUtility.FindDeepChild(playerTeamB, "Player_Self3").gameObject;

        teamA = GameUtility.FindDeepChild(gameObject, "TeamA").gameObject;
        teamB = GameUtility.FindDeepChild(gameObject, "TeamB").gameObject;

        FlashBG = GameUtility.FindDeepChild(gameObject, "FlashBG").gameObject;
        Flash = GameUtility.FindDeepChild(gameObject, "Flash").gameObject;
        FlashText = GameUtility.FindDeepChild(gameObject, "FlashText").gameObject;

        playerTeamA1Temp = playerTeamA1.transform.position;
        playerTeamA2Temp = playerTeamA2.transform.position;
        playerTeamA3Temp = playerTeamA3.transform.position;

        playerTeamB1Temp = playerTeamB1.transform.position;
        playerTeamB2Temp = playerTeamB2.transform.position;
        playerTeamB3Temp = playerTeamB3.transform.position;

        teamATemp = teamA.transform.position;
        teamBTemp = teamB.transform.position;

        FlashBGTemp = FlashBG.transform.position;
        FlashTemp = Flash.transform.position;

        EffectBG.SetActive(false);
        FlashBG.SetActive(false);
        Flash.SetActive(false);
        FlashText.SetActive(false);

        teamA.SetActive(false);
        teamB.SetActive(false);

        leftPlayer = new List<Player>();
        rightPlayer = new List<Player>();
        flashBlackCamera = GameObject.Find("FlashBlackCamera").GetComponent<Camera>();
        flashBlackCamera.enabled = false;

        // Read once here, so any later change to the main camera's base size is not tracked.
        m_mainCameraOriginalSize = Camera.main.orthographicSize;
        m_mainCameraMaxSize = m_mainCameraOriginalSize * 2;
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            m_mainCameraMaxSize = m_mainCameraOriginalSize * 6;
        }

        //调整图片比例
        if (((float)Screen.width) / ((float)Screen.height) >= (1184.0f / 750.0f))
        {
            EffectBG.GetComponent<RectTransform>().sizeDelta = new Vector2(1136, 347);
        }
        else
        {
            EffectBG.GetComponent<RectTransform>().sizeDelta = new Vector2(940, 347);
            EffectBG.transform.localPosition = new Vector3(34, EffectBG.transform.localPosition.y, EffectBG.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Changes both cameras by the same fixed step each frame, so they stay in step. The step is
    /// (15/7)/10, about 0.214, or (15/7)/3, about 0.714, in hunt mode. Zooming from 5 to a limit of
    /// 10 at 0.214 per frame takes about 24 frames. The last step can pass the limit slightly,
    /// because it is added whenever the size is still below the limit.
    /// </summary>
    void Update()
    {
        float cameraSpeed = (15f / 7f) / 10f;
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            cameraSpeed = (15f / 7f) / 3f;
        }

        if (flashBlackCamera.enabled)
        {
            // The loop stops once the size reaches the limit, and nothing below clamps it back.
            // Zooming back in also stops at the first frame where the size is no longer above the
            // original.
            if (Camera.main.orthographicSize < m_mainCameraMaxSize)
            {
                Camera.main.orthographicSize += cameraSpeed;
                flashBlackCamera.orthographicSize += cameraSpeed;
            }        
        }
        else
        {
            if (Camera.main.orthographicSize > m_mainCameraOriginalSize)
            {
                Camera.main.orthographicSize -= cameraSpeed;
                flashBlackCamera.orthographicSize -= cameraSpeed;
            }
        }
    }

    /// <summary>
    /// Called with the team to highlight. Skeletons are loaded for both teams, but only the
    /// matching team's figures move and only its banner appears. A team value other than left or
    /// right shows the backdrop and turns on the zoom camera, and schedules nothing that would call
    /// AnimaFinish.
    /// </summary>
    public void startAnima(Team team)
    {
        flashBlackCamera.enabled = true;
        //玩家列表
        foreach (var it in PlayerManager.getInstance().getPlayers())
        {
            if (it.Value.getPlayerTeam() == Team.left && it.Value != null && it.Value.gameObject!=null)
                leftPlayer.Add(it.Value);
            else if (it.Value.getPlayerTeam() == Team.right && it.Value != null && it.Value.gameObject != null)
                rightPlayer.Add(it.Value);

            // Called on every player from the manager, whatever their team.
            it.Value.closeBlindPotion();            
        }

        //团队一角色列表
        if (leftPlayer.Count >0 && leftPlayer[0] != null && leftPlayer[0].gameObject != null)
        {
            // The role name is looked up from the player's selectedPlayerID and then used to get
            // both the skeleton data and its skin name.
            SkeletonDataAsset data = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(leftPlayer[0].getPlayerInfo().selectedPlayerID).name);             
            string skinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(leftPlayer[0].getPlayerInfo().selectedPlayerID).name);             
            playerTeamA1.GetComponent<SkeletonAnimation>().skeletonDataAsset = data;
            playerTeamA1.GetComponent<SkeletonAnimation>().initialSkinName = skinName;
            // Initialize(true) rebuilds the skeleton, so the new data asset and skin take effect
            // at once.
            playerTeamA1.GetComponent<SkeletonAnimation>().Initialize(true);
        }
        if (leftPlayer.Count >1 && leftPlayer[1] != null && leftPlayer[1].gameObject != null)
        {
            SkeletonDataAsset data = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(leftPlayer[1].getPlayerInfo().selectedPlayerID).name);           
            string skinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(leftPlayer[1].getPlayerInfo().selectedPlayerID).name);           
            playerTeamA2.GetComponent<SkeletonAnimation>().skeletonDataAsset = data;
            playerTeamA2.GetComponent<SkeletonAnimation>().initialSkinName = skinName;
            playerTeamA2.GetComponent<SkeletonAnimation>().Initialize(true);
        }
        if (leftPlayer.Count >2 && leftPlayer[2] != null && leftPlayer[2].gameObject != null)
        {
            SkeletonDataAsset data = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(leftPlayer[2].getPlayerInfo().selectedPlayerID).name);
            playerTeamA3.GetComponent<SkeletonAnimation>().skeletonDataAsset = data;
            string skinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(leftPlayer[2].getPlayerInfo().selectedPlayerID).name);          
            playerTeamA3.GetComponent<SkeletonAnimation>().initialSkinName = skinName;
            playerTeamA3.GetComponent<SkeletonAnimation>().Initialize(true);
        }

        //团队二角色列表
        if (rightPlayer.Count>0 && rightPlayer[0] != null && rightPlayer[0].gameObject != null)
        {
            SkeletonDataAsset data = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(rightPlayer[0].getPlayerInfo().selectedPlayerID).name);           
            playerTeamB1.GetComponent<SkeletonAnimation>().skeletonDataAsset = data;
            string skinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(rightPlayer[0].getPlayerInfo().selectedPlayerID).name);         
            playerTeamB1.GetComponent<SkeletonAnimation>().initialSkinName = skinName;
            playerTeamB1.GetComponent<SkeletonAnimation>().Initialize(true);
        }
        if (rightPlayer.Count>1 && rightPlayer[1] != null && rightPlayer[1].gameObject != null)
        {
            SkeletonDataAsset data = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(rightPlayer[1].getPlayerInfo().selectedPlayerID).name);          
            playerTeamB2.GetComponent<SkeletonAnimation>().skeletonDataAsset = data;
            string skinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(rightPlayer[1].getPlayerInfo().selectedPlayerID).name);        
            playerTeamB2.GetComponent<SkeletonAnimation>().initialSkinName = skinName;
            playerTeamB2.GetComponent<SkeletonAnimation>().Initialize(true);
        }
        if (rightPlayer.Count >2 && rightPlayer[2] != null && rightPlayer[2].gameObject != null)
        {
            SkeletonDataAsset data = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(rightPlayer[2].getPlayerInfo().selectedPlayerID).name);          
            playerTeamB3.GetComponent<SkeletonAnimation>().skeletonDataAsset = data;
            string skinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(rightPlayer[2].getPlayerInfo().selectedPlayerID).name);           
            playerTeamB3.GetComponent<SkeletonAnimation>().initialSkinName = skinName;
            playerTeamB3.GetComponent<SkeletonAnimation>().Initialize(true);
        }

        Debug.Log("startAnimastartAnimastartAnima");
        // Resets a run that is still going before new tweens begin. The new tweens can then start
        // from the saved positions and unit scales, and not from the middle of an earlier run.
        if (isStartAnim)
        {
            AnimaFinish();
        }
        //背景
        EffectBG.SetActive(true);
        isStartAnim = true;
        // AnimaFinish resets alpha to 0, so this tween fades the backdrop in again each time.
        EffectBG.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.2f);//改变透明度

        //player移动动画
        if ((int)team == (int)Team.left)
        {
            // The figures move over 0.3, 0.65 and 1 second, so they arrive one after another. The
            // banner sequence is chained only to the slowest one.
            playerTeamA1.transform.DOLocalMove(playerTeamA1V, 0.3f);

            playerTeamA2.transform.DOLocalMove(playerTeamA2V, 0.65f);

            playerTeamA3.transform.DOLocalMove(playerTeamA3V, 1).OnComplete(() =>
                {
                    GameUIManager.instance.flashBlack.enabled = true;
                    Flash.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(flashVA.x, flashVA.y);
                    FlashBG.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(flashVA.x, flashVA.y);

                    FlashBG.SetActive(true);
                    Flash.SetActive(true);
                    teamA.SetActive(true);
                    FlashText.SetActive(true);
                    /////////////队伍出现效果
                    teamA.transform.DOScale(new Vector3(4, 5, 0), 1).From();

                    FlashBG.transform.DOScale(new Vector3(4, 5, 0), 0.3f).From();
                    Flash.transform.DOScale(new Vector3(4, 5, 0), 0.3f).From();
                    // The text tween is the longest of the three flash tweens, so its completion
                    // ends the sequence. AnimaFinish runs 0.4 seconds later.
                    FlashText.transform.DOScale(new Vector3(4, 5, 0), 0.6f).From().OnComplete(() =>
                    {

                        // Invoke finds the method by its name string, so renaming AnimaFinish
                        // breaks this call without a compile error.
                        Invoke("AnimaFinish", 0.4f);


                    });
                });
        }
        else if ((int)team == (int)Team.right)
        {
            playerTeamB1.transform.DOLocalMove(playerTeamB1V, 0.3f);

            playerTeamB2.transform.DOLocalMove(playerTeamB2V, 0.65f);

            // Same as the left branch, but with the B figures, the flashVB position and the teamB
            // banner.
            playerTeamB3.transform.DOLocalMove(playerTeamB3V, 1).OnComplete(() =>
            {
                GameUIManager.instance.flashBlack.enabled = true;
                Flash.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(flashVB.x, flashVB.y);
                FlashBG.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(flashVB.x, flashVB.y);
                FlashBG.SetActive(true);
                Flash.SetActive(true);
                teamB.SetActive(true);
                FlashText.SetActive(true);
                /////////////队伍出现效果
                teamB.transform.DOScale(new Vector3(4, 5, 0), 1).From();

                FlashBG.transform.DOScale(new Vector3(4, 5, 0), 0.3f).From();
                Flash.transform.DOScale(new Vector3(4, 5, 0), 0.3f).From();
                FlashText.transform.DOScale(new Vector3(4, 5, 0), 0.6f).From().OnComplete(() =>
                {

                    Invoke("AnimaFinish", 0.4f);


                });
            });

        }

    }


    /// <summary>
    /// Undoes startAnima: it puts back the saved positions, hides every piece, and makes the
    /// backdrop transparent. It also turns off both flash camera flags, so Update starts zooming
    /// back toward the original size.
    /// </summary>
    private void AnimaFinish()
    {
        // Writing world positions also cancels any offset left by an unfinished DOLocalMove.
        playerTeamA1.transform.position = playerTeamA1Temp;
        playerTeamA2.transform.position = playerTeamA2Temp;
        playerTeamA3.transform.position = playerTeamA3Temp;

        playerTeamB1.transform.position = playerTeamB1Temp;
        playerTeamB2.transform.position = playerTeamB2Temp;
        playerTeamB3.transform.position = playerTeamB3Temp;

        EffectBG.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        EffectBG.SetActive(false);
        FlashBG.SetActive(false);
        Flash.SetActive(false);
        FlashText.SetActive(false);

        teamA.SetActive(false);
        teamB.SetActive(false);

        isStartAnim = false;

        teamA.transform.localScale = new Vector3(1, 1, 1);
        teamB.transform.localScale = new Vector3(1, 1, 1);
        FlashBG.transform.localScale = new Vector3(1, 1, 1);
        Flash.transform.localScale = new Vector3(1, 1, 1);
        GameUIManager.instance.flashBlack.enabled = false;
        flashBlackCamera.enabled = false;

    }

    private void setPlayerRole()
    {

    }

}
