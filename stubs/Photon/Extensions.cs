// Stand-in for PUN classic's Extensions and GameObjectExtensions (static helpers in PUN's Extensions.cs).
using System.Text;
using UnityEngine;

public static class Extensions
{
    public static bool Contains(this int[] target, int nr)
    {
        if (target == null) return false;
        for (int index = 0; index < target.Length; index++)
        {
            if (target[index] == nr) return true;
        }
        return false;
    }

    public static string ToStringFull(this object[] data)
    {
        if (data == null) return "null";
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            if (i > 0) sb.Append(", ");
            object o = data[i];
            sb.Append(o != null ? o.ToString() : "null");
        }
        return sb.ToString();
    }
}

public static class GameObjectExtensions
{
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }
}
