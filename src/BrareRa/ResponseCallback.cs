namespace BrareRa
{
    /// <summary>
    /// 服务器请求回调
    /// </summary>
    public delegate void ResponseCallback(ResponseData r_data);
}
