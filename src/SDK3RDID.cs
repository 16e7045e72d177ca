/// <summary>
/// 第三方SDK的编号：苹果内购的消耗型商品id（IOSNativeManager.productIds）
/// </summary>
public static class SDK3RDID
{
    /// <summary>
    /// The static initializer builds this from the six IOSNativeManager constants, in the order
    /// listed.
    /// </summary>
    public static string[] productIds = new string[] {
        IOSNativeManager.d600,
        IOSNativeManager.d3000,
        IOSNativeManager.d9800,
        IOSNativeManager.d19800,
        IOSNativeManager.d32800,
        IOSNativeManager.d64800
    };
}
