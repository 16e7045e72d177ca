// Stand-in for ExitGames.Client.Photon.Hashtable (Photon3Unity3D): a Dictionary<object,object> whose indexer gives null for a missing key.
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }

        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            bool first = true;
            foreach (KeyValuePair<object, object> kv in this)
            {
                if (!first) sb.Append(", ");
                first = false;
                sb.Append("(").Append(kv.Key == null ? "null" : kv.Key.GetType().Name).Append(")").Append(kv.Key)
                  .Append("=(").Append(kv.Value == null ? "null" : kv.Value.GetType().Name).Append(")").Append(kv.Value);
            }
            return sb.Append("}").ToString();
        }
    }
}
