/*
 * Shared base for Behavior Designer movement tasks. OnStart caches the Player, its Spine
 * animations, its name canvas, and the game-mode GameData that AISpeed reads. Subclasses override
 * findPath and DoExecute. FindPathSycn marks a pending path request, and OnFixedUpdate clears it
 * after RESEARCH_PATH_MAX fixed updates so that a lost reply cannot block new searches.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 会移动的 AI 行为的基类：玩家、目标、路径点、动画、朝向和速度
/// </summary>
public class BaseAIAction : BaseAction
{
    //向右走时的朝向（与摇杆一致）
    public static readonly Vector3 PLAYERTRANSFORMLOCALSCALE_LEFT = new Vector3(-0.5f, 0.5f, 0.5f);
    public static readonly Vector3 PLAYERTRANSFORMLOCALSCALE_RIGHT = new Vector3(0.5f, 0.5f, 0.5f);
    //名字画布反向缩放，保持文字可读
    public static readonly Vector3 PLAYERCANVASSCALE_LEFT = new Vector3(-0.028571429f, 0.028571429f, 0.028571429f);
    public static readonly Vector3 PLAYERCANVASSCALE_RIGHT = new Vector3(0.028571429f, 0.028571429f, 0.028571429f);

    //寻路请求多少帧没有回应就允许重新寻路
    private const int RESEARCH_PATH_MAX = 30;

    public Player player;
    public Player targetplayer;
    //路点（瓦片坐标）
    public List<MapUtils.MapPos> paths = new List<MapUtils.MapPos>();
    //寻路请求中
    public bool FindPathSycn;
    //起点不可走，下次从上一个真地形点寻路
    public bool pathNotSearch;
    public int reSearchPathcount;
    public bool isfindFirst;
    public bool isMoveEnd = true;
    public bool isRunFirst;
    public bool isRunFinish;
    public float pathTimeOut = 0.25f;
    public float pathTimeOutTemp;
    //引诱追捕者去真人玩家那里
    public bool ismoveToPlayer;
    //引诱概率（十分之几）
    public int moveToPlayerPropb = 3;

    protected SkeletonAnimation m_gameObjSkeletonAnimation;
    protected SkeletonAnimation m_ghostHackGOSkeletonAnimation;
    protected Transform m_playerCanvasTranform;
    protected GameData m_gameData;

    /// <summary>
    /// 每个 FixedUpdate 移动的距离
    /// </summary>
    public float AISpeed
    {
        get
        {
            // Adds the mode's AISpeedUpNum to the player's speed and divides by 5; for example,
            // speed 10 with bonus 5 gives 3 units per fixed update. It needs OnStart to have set
            // player and m_gameData.
            return (player.getSpeed() + m_gameData.AISpeedUpNum) / 5;
        }
    }

    public override void OnStart()
    {
        base.OnStart();
        player = gameObject.GetComponent<Player>();
        m_gameData = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()];
        // With no Player, the animation and canvas references stay null; moveTolastPos and
        // randomSpeedUp both return early in that case.
        if (player != null)
        {
            m_gameObjSkeletonAnimation = player.GetComponent<SkeletonAnimation>();
            m_ghostHackGOSkeletonAnimation = player.ghostHackGO.GetComponent<SkeletonAnimation>();
            m_playerCanvasTranform = player.canvas.transform;
        }
        // Each start clears any pending path request and resets its timeout counter.
        FindPathSycn = false;
        reSearchPathcount = 0;
    }

    /// <summary>
    /// 发起寻路（各行为重写）
    /// </summary>
    public virtual void findPath()
    {
    }

    public virtual TaskStatus DoExecute()
    {
        return TaskStatus.Running;
    }

    /// <summary>
    /// 在假地形上时走回上一个真地形点，回到后返回 true（调用方切换行为）
    /// </summary>
    public bool moveTolastPos()
    {
        if (player == null)
        {
            return true;
        }
        paths.Clear();
        MapUtils.MapPos lastPos = player.lastPathTilemapPos;
        // A last position of (0,0) is treated as no recorded position, so the move counts as
        // finished at once.
        if (lastPos.x == 0 && lastPos.y == 0)
        {
            isMoveEnd = true;
            return true;
        }
        Vector3 target = MapUtils.convertTiledMapPos2WorldPos(lastPos);
        // While the player is stunned or unable to move, it stays in place, but the arrival check
        // below still runs.
        if (!player.isStun && player.isCanMove)
        {
            player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), target, AISpeed));
            m_gameObjSkeletonAnimation.loop = true;
            m_gameObjSkeletonAnimation.AnimationName = "pao";
        }
        // Arrival means a distance under 1/42 world units. MoveTowards does not overshoot, so the
        // player lands on the target once the remaining distance fits in one step.
        if (Vector2.Distance(player.getWorldPosition(), target) < (1f / 42f))
        {
            isMoveEnd = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 随机狂奔
    /// </summary>
    public void randomSpeedUp()
    {
        if (player == null || player.AIisSpeedUp || player.getEnergy() <= 0)
        {
            return;
        }
        // A 1-in-300 chance per call to start a sprint; AISpeedUp gets a random value from 10 to
        // 30, because the int maximum of Random.Range is exclusive.
        if (Random.Range(0, 300) == 0)
        {
            // Players whose Photon id is 1000 or more use the guidance fast speed while guidance
            // is needed; all others use the mode's fast speed.
            if (player.GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
            {
                player.setSpeed(m_gameData.GuidanceAIFastSpeed);
            }
            else
            {
                player.setSpeed(m_gameData.getFastSpeed());
            }
            player.AISpeedUp(Random.Range(10, 31));
        }
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        //寻路长时间没有回应，允许重新寻路
        if (FindPathSycn)
        {
            reSearchPathcount++;
            // With a limit of 30, the flag clears on the 31st fixed update after the request, and
            // counting restarts from zero.
            if (reSearchPathcount > RESEARCH_PATH_MAX)
            {
                reSearchPathcount = 0;
                FindPathSycn = false;
            }
        }
    }
}
