/*
 * Shows a short-lived banner announcing that a player changed side, with its text and head images
 * chosen by game mode. Awake caches the child Text and Image parts, records the start scale and
 * position, and hides the object. Each Show resets scale and position, fills in the banner, and
 * schedules Hide two seconds later. In hunt mode Hide moves and scales the banner toward a target
 * before it deactivates; in other modes Hide deactivates it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChangeFactionHintBanner : MonoBehaviour {
    private Text hint1;
    private Text hint2;
    private Text hint3;
    private Image head;
    private Image HeadBg;
    public Vector3 targetScale = new Vector3(0.3f, 0.3f, 1);
    private Vector3 ghostTargetPosition = new Vector3(0, 0, 0);
    private Vector3 angelTargetPosition = new Vector3(0, 0, 0);
    private Vector3 startScale;
    private Vector3 startPosition;
    public float animationTakeTimes = 1.5f;
    private Tweener doMoveTweener;
    private Tweener doScaleTweener;
    private DOTweenAnimation doscaleTweenAnimation;
    private GameMode gameMode;
	
	void Awake ()
    {
        hint1 = transform.FindChild("Hint1").GetComponent<Text>();
        hint2 = transform.FindChild("Hint2").GetComponent<Text>();
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            // hint3 is assigned only in hunt mode, so code that writes to it depends on that mode.
            hint3 = transform.FindChild("Hint3").GetComponent<Text>();
        }
        head = transform.FindChild("Head").GetComponent<Image>();
        HeadBg = transform.FindChild("HeadBg").GetComponent<Image>();
        gameObject.SetActive(false);
        // Vector2.one converts to the Vector3 (1, 1, 0), so every Show resets the scale with z set
        // to 0.
        startScale = Vector2.one;
        startPosition = gameObject.transform.localPosition;
        gameMode = GamePlayData.GetInstance().GetGameMode();
        if (gameMode == GameMode.hunt)
        {
			// These targets are read once, so HuntGameModePanel.instance must already exist when
			// this Awake runs.
			ghostTargetPosition = HuntGameModePanel.instance.ghostTargetPosition.localPosition;
			angelTargetPosition = HuntGameModePanel.instance.angelTargetPosition.localPosition;
			doscaleTweenAnimation = gameObject.GetComponent<DOTweenAnimation>();
        }
    }

	
	void Update () 
	{
        
	}
    public void Show(PlayerInfo playerInfo)
    {
        gameObject.transform.localScale = startScale;
        gameObject.transform.localPosition = startPosition;        
        hint1.text = "";
        hint2.text = "";
		if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt) 
		{
			hint3.text = ""; 
		    // The ghost images and the text are filled in only after a 1.2 second delay, and the
		    // banner stays inactive until then.
		    GameUtility.GetInstance().DelayTime(1.2f, delegate () {                
                head.sprite = LoadResourceUtils.GhostSprite;
                HeadBg.sprite = LoadResourceUtils.GhostFrameSprite;
                ShowBanner(playerInfo);
            });
		} else {
			hint1.text = playerInfo.playerName + " 变成恶魔了" ;
			head.sprite = UIResourceManager.GetInstance ().GetHeadSprite (playerInfo.selectedPlayerID);
            ShowBanner(playerInfo);
        }
    }

    void ShowBanner(PlayerInfo playerInfo)
    {
        gameObject.SetActive(true);
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            hint3.text = playerInfo.playerName + " 变成恶魔了";
        }
        else if (playerInfo.playerName == GamePlayData.GetInstance().PlayerName)
        {
            hint2.text = "快去追敌人!";
            hint2.color = Color.green;
        }
        else
        {
            hint2.text = "快逃跑!";
            hint2.color = Color.red;
        }
        // In hunt mode this runs 2 seconds after the delayed ShowBanner, which is 3.2 seconds
        // after Show was called.
        Invoke("Hide", 2f);
    }

    public void Show(int playerPhotonID)
    {
        hint1.text = "";
        hint2.text = "";
        gameObject.transform.localScale = startScale;
        gameObject.transform.localPosition = startPosition;
        // If no player is found for this ID, the banner is not filled or activated, but Hide is
        // still scheduled.
        if (PlayerManager.getInstance().getPlayers()[playerPhotonID] != null)
        {
			head.sprite = LoadResourceUtils.AngelSprite;
            HeadBg.sprite = LoadResourceUtils.AngelFrameSprite;               
            gameObject.SetActive(true);
            hint3.text = PlayerManager.getInstance().getPlayers()[playerPhotonID].getPlayerInfo().playerName + " 变成天使了";
        }
        Invoke("Hide", 2f);
    }

    public void Hide()
    {
		if (gameMode == GameMode.hunt)
        {            
            // The target is chosen from the text itself: a hint3 containing the angel word set by
            // Show(int) moves to the angel target, and any other text moves to the ghost target.
            GameObjectDoMove((hint3.text.Contains("天使") ? angelTargetPosition : ghostTargetPosition));
            GameObjectDoScale(targetScale);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void GameObjectDoMove(Vector3 targetPosition)
    {
        doMoveTweener = gameObject.transform.DOLocalMove(targetPosition, animationTakeTimes);
        doMoveTweener.Restart(true);
        // The object is deactivated only when the move finishes, which is animationTakeTimes
        // seconds after it starts.
        doMoveTweener.OnComplete(() => {
            gameObject.SetActive(false);
        });
    }

    void GameObjectDoScale(Vector3 targetScale)
    {
        // The scaling uses the DOTweenAnimation component's own settings, replayed from the
        // beginning each time.
        doscaleTweenAnimation.DORestart();
    }

}
