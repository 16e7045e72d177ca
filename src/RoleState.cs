/// <summary>
/// 角色条目选中状态
/// </summary>
public enum RoleState
{
    UnSelected = 0,
    Selected = 1
}
