/*
 * Replaces obj with a copy rebuilt through a JSON round trip; null is left as is.
 */
using UnityEngine;

/// <summary>
/// 深度复制：经JsonUtility转换得到新的对象，与存档相同
/// </summary>
public static class DepthClone
{
    public static void Clone<T>(ref T obj)
    {
        if (obj == null)
            return;
        obj = (T)JsonUtility.FromJson(JsonUtility.ToJson(obj), obj.GetType());
    }
}
