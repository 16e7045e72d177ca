/// <summary>
/// 音效，名字即Resources/Music下AudioClip的名字（AudioManager按ToString()取音效）
/// </summary>
public enum SoundType
{
    /// <summary>
    /// Button is 0, and each later member without an explicit value takes the next integer. The
    /// members up to Sound_WinWow2 therefore reach only 37, which stays below the fixed block at
    /// 101. Names must match the AudioClip file names, because the clip is looked up by ToString().
    /// </summary>
    Button,                             // 按钮
    //大厅
    Sound_OnClickSingleOrTeamBtn,
    Sound_AddFriendAndInviteFighting,
    Sound_LevelUPInMainInterface,
    Sound_GetCoin,
    Sound_ShopBuySuccess,
    Sound_ShopOut,
    Sound_LuckDrawGetReward,
    Sound_LadderAddStar,
    //对局
    Sound_Ready,
    Sound_Go,
    Sound_viking,
    Sound_PlayerDie,
    Sound_ghost_die,
    Sound_Catch_Me,
    Sound_Catch_Other,
    Sound_BeGhost2,
    Sound_BeGhost3,
    Sound_Flash,
    Sound_eatFlash,
    Sound_eatFlash_Enemy,
    Sound_angel_attack,
    Sound_StepOnProp,
    Sound_lv_up_in_game,
    //道具
    Sound_OutProp,
    Sound_OpenBox,
    Sound_EatHp,
    Sound_HighlyToxic,
    Sound_EatEnergy,
    Sound_SlowReagent,
    Sound_SpeedUpBall,
    //结算
    Sound_BestPlayer,
    Sound_LevelUp,
    Sound_Settlement_team_lose,
    Sound_Settlement_team_win,
    Sound_Setttlement_Single,
    Sound_WinWow1,
    Sound_WinWow2,

    //吃能量豆，随机播放其一：(SoundType)(Random.Range(1, 6) + 100)
    Sound_EatPower1 = 101,
    /// <summary>
    /// The five eat-power members are fixed at 101–105, so that Random.Range(1, 6) plus 100 lands
    /// on one of them; the upper bound of Random.Range is exclusive for integers. For example, a
    /// roll of 5 gives 105, which is Sound_EatPower5.
    /// </summary>
    Sound_EatPower2 = 102,
    Sound_EatPower3 = 103,
    Sound_EatPower4 = 104,
    Sound_EatPower5 = 105
}
