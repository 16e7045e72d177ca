// Stand-in for the MiniJSON class shipped with the Mob SDKs (MiniJSON.jsonEncode; library not available): Hashtable /
// ArrayList / values written as JSON by Newtonsoft.Json.
using Newtonsoft.Json;

public class MiniJSON
{
    public static string jsonEncode(object json)
    {
        return JsonConvert.SerializeObject(json, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });   // as MiniJSON, non-ASCII as \uXXXX
    }
}
