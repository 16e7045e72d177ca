/*
 * Wraps a parsed server reply into a return code and a data table, so callers can read both
 * without null checks. A null reply yields code 0 and an empty table, which lets the client set
 * its own code.
 */
using System.Collections;

namespace BrareRa
{
    /// <summary>
    /// 服务器返回数据：{"code": 返回码, "data": {...}}
    /// data里的数字已转成int（超出int范围为long），对象为Hashtable，数组为ArrayList
    /// </summary>
    public class ResponseData
    {
        public int code;
        public Hashtable data;

        /// <summary>
        /// response 为服务器返回的整个json对象；空的Hashtable用于客户端自己设置返回码
        /// </summary>
        public ResponseData(Hashtable response)
        {
            data = new Hashtable();
            if (response == null)
            {
                return;
            }
            if (response["code"] != null)
            {
                // Convert.ToInt32 throws if the code is not numeric or is outside the int range.
                code = System.Convert.ToInt32(response["code"]);
            }
            Hashtable d = response["data"] as Hashtable;
            if (d != null)
            {
                data = d;
            }
        }

        public override string ToString()
        {
            return "code:" + code + " data:" + MiniJSON.jsonEncode(data);
        }
    }
}
