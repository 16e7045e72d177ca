/// <summary>
/// 非猎杀模式的阵营提示栏（GameUIManager.showGameHintBanner）：
/// "XX 变成恶魔了"，自己是恶魔时提示"快去追敌人!"，否则"快逃跑!"，2秒后隐藏
/// </summary>
public class GameHintBanner : ChangeFactionHintBanner
{
}
