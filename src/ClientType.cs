/// <summary>
/// 连接Photon的协议，0（未设置）按UDP连接
/// </summary>
public enum ClientType
{
    TCP = 1,
    UDP = 2
}
