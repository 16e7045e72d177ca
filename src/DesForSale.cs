/// <summary>
/// Store表for_sale：商品是否在商店出售
/// </summary>
public enum DesForSale
{
    ForSale = 1     // 在售
}
