/// <summary>
/// 组队结算领奖台上角色的位置
/// </summary>
public enum RolePositionEnum
{
    Middle,
    TwoOrOne,
    Left,
    Right
}
