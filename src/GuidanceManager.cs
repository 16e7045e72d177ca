/*
 * Tracks the new-player tutorial as one integer step stored in GamePlayData and saved to the
 * server whenever it changes. The check methods compare that step with fixed constants, while
 * GetGuidanceStep and SetGuidanceStep advance it. The tutorial counts as finished once the step
 * reaches biggestGuidanceStep. checkGuidance runs on entering the lobby and decides which window
 * opens over the main interface.
 */
using BrareRa;

/// <summary>
/// 新手引导：引导步骤保存在 PlayerGuideID（服务器 resetStep 保存）
/// 0 新玩家 → 1 看过引导对话1（高亮狩猎按钮）→ 2 点了狩猎按钮（规则/视频）→ 5 开始第一局狩猎
/// → 6 第一局结束（对话6）→ 7 第二局狩猎 → 8 第二局结束（对话7）→ 9 引导完成（biggestGuidanceStep）
/// </summary>
public static class GuidanceManager
{
    //看过引导对话1
    public const int STEP_CLICK_ONE = 1;
    //看过狩猎规则视频
    public const int STEP_WATCH_VIDEO = 2;
    //第一局狩猎结束
    public const int STEP_START_HUNT_GAME = 6;
    //第二局狩猎结束
    public const int STEP_HUNT_GAME_TWO = 8;

    //镜头跟随自己（否则跟随引导的AI）
    public static bool isCameraMove = true;
    //引导局里的AI
    public static Peekaboo.Player aiPlayer;

    private static int step
    {
        // Read fresh on every access, so any change to PlayerGuideID is seen at once.
        get
        {
            return GamePlayData.GetInstance().PlayerGuideID;
        }
    }

    private static bool isFinished()
    {
        return step >= GamePlayData.GetInstance().biggestGuidanceStep;
    }

    /// <summary>
    /// 局内引导开始时重置
    /// </summary>
    public static void init()
    {
        isCameraMove = true;
        aiPlayer = null;
    }

    /// <summary>
    /// 登录（或起名）之后进入大厅，引导在大厅里继续
    /// </summary>
    public static void checkGuidance()
    {
        // Whatever window is on top is popped before the main interface is pushed.
        UIMainController.GetInstance().Pop();
        UIMainController.GetInstance().Push(UIType.MainInterface);
        // While the tutorial is unfinished, neither the grade award nor the announcement opens.
        if (isFinished())
        {
            //上赛季结束：先领取段位奖励，领取后再看公告
            if (GamePlayData.GetInstance().LastLadderID > 0)
            {
                UIMainController.GetInstance().Push(UIType.GradeAward);
                return;
            }
            //检查是否有公告
            UIMainController.GetInstance().Push(UIType.Announcement);
        }
    }

    /// <summary>
    /// 当前步骤；在大厅里领取对话6、对话7时进入下一步
    /// </summary>
    public static int GetGuidanceStep()
    {
        // Reading the step has a side effect: at 6 it saves 7 and returns 7, and at 8 it saves 9
        // and returns 9.
        if (step == STEP_START_HUNT_GAME || step == STEP_HUNT_GAME_TWO)
        {
            saveStep(step + 1);
        }
        return step;
    }

    /// <summary>
    /// 进入下一步
    /// </summary>
    public static void SetGuidanceStep()
    {
        // Stops advancing at the finished value. For example, with a limit of 9, step 9 stays 9.
        if (!isFinished())
        {
            saveStep(step + 1);
        }
    }

    private static void saveStep(int newStep)
    {
        // The local value is set first, so checks see the new step before the server answers. The
        // server response is ignored.
        GamePlayData.GetInstance().PlayerGuideID = newStep;
        HttpHelper.resetStep(newStep, delegate (ResponseData data)
        {
        });
    }

    /// <summary>
    /// 是否已经看过引导对话1；没看过时现在就显示（记为看过）
    /// </summary>
    public static bool checkClickOne()
    {
        if (step >= STEP_CLICK_ONE)
        {
            return true;
        }
        // A step of 0 is raised to 1 and false is returned, so the first call shows the dialog and
        // later calls return true.
        saveStep(STEP_CLICK_ONE);
        return false;
    }

    /// <summary>
    /// 是否要高亮狩猎按钮
    /// </summary>
    public static bool checkGuidanceHunt()
    {
        return step == STEP_CLICK_ONE;
    }

    /// <summary>
    /// 是否已经看过狩猎规则（视频）
    /// </summary>
    public static bool checkWatchVideo()
    {
        return step >= STEP_WATCH_VIDEO;
    }

    /// <summary>
    /// 第一局引导狩猎已经结束
    /// </summary>
    public static bool checkStartHuntGame()
    {
        return step == STEP_START_HUNT_GAME;
    }

    /// <summary>
    /// 第二局引导狩猎已经结束
    /// </summary>
    public static bool checkHuntGameTimesTwo()
    {
        return step == STEP_HUNT_GAME_TWO;
    }

    /// <summary>
    /// 引导已经完成
    /// </summary>
    public static bool checkSucessGuidance()
    {
        return isFinished();
    }

    /// <summary>
    /// 引导局里AI不去抢鬼头，留给新玩家
    /// </summary>
    public static bool CannotFindGhost()
    {
        // Both AI checks depend on IsNeedGuidanced, not on the step.
        return GamePlayData.GetInstance().IsNeedGuidanced;
    }

    /// <summary>
    /// 引导局里AI不去抢天使，留给新玩家
    /// </summary>
    public static bool CannotFindAngel()
    {
        return GamePlayData.GetInstance().IsNeedGuidanced;
    }
}
