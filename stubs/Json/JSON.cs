// Stand-in for the public-domain Procurios JSON class (JSON.JsonDecode; snippet not available): parsing by
// Newtonsoft.Json into its shapes: objects as Hashtable, arrays as ArrayList, numbers as double, strings, bools, null.
// Text that is not JSON gives null, as the original does.
using System.Collections;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSON
{
    public static object JsonDecode(string json)
    {
        if (json == null) return null;
        try
        {
            using (JsonTextReader r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                return Convert(JToken.ReadFrom(r));
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static object Convert(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Object:
                Hashtable h = new Hashtable();
                foreach (JProperty p in ((JObject)t).Properties()) h[p.Name] = Convert(p.Value);
                return h;
            case JTokenType.Array:
                ArrayList a = new ArrayList();
                foreach (JToken item in (JArray)t) a.Add(Convert(item));
                return a;
            case JTokenType.Integer:
            case JTokenType.Float: return System.Convert.ToDouble(((JValue)t).Value, CultureInfo.InvariantCulture);
            case JTokenType.String: return t.Value<string>();
            case JTokenType.Boolean: return t.Value<bool>();
            case JTokenType.Null: return null;
            default: return t.ToString();
        }
    }
}
