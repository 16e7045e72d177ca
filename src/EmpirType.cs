/// <summary>
/// Empir药水类型（EmpirProp.propType、EmpirPotionData.empir；只作字段类型）
/// </summary>
public enum EmpirType
{
}
