using System.Collections.Generic;

/// <summary>
/// Dictionary reads with a default and writes that add or replace.
/// </summary>
public static class MgDictionaryExtension
{
    public static V SafeGet<K, V>(this IDictionary<K, V> dict, K key, V defaultValue)
    {
        V value;
        return dict != null && dict.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SafeSet<K, V>(this IDictionary<K, V> dict, K key, V value)
    {
        dict[key] = value;
    }
}
