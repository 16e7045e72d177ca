/// <summary>
/// 公告数据（GamePlayData.GetAnnountmentData由公告json生成）
/// </summary>
public class AnnouncementData
{
    public int priority;                // 优先级 prt
    public string ctx;                  // 内容
    public string tab;                  // 标签
    public string title;                // 标题
    public string url_Image;            // 图片地址 banner
    public string imageName;            // 本地图片名（url_Image + tab的MD5）
    public bool isContainImage;         // 是否有图片
    public AnnouncementType type;       // 公告类型
}
