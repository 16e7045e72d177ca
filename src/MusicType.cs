/// <summary>
/// 背景音乐，名字即Resources/Music下AudioClip的名字（AudioManager按ToString()取音乐）
/// </summary>
public enum MusicType
{
    MainInterface,              // 大厅
    Matching,                   // 匹配
    LuckDraw,                   // 转盘抽奖
    Gaming_Desert,              // 沙漠地图
    Gaming_ParkAndIceGround,    // 公园、冰原地图
    Gaming_Tomb                 // 古墓地图
}
