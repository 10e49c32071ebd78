using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public static class Extensions
{
    public static T Random<T>(this IEnumerable<T> source)
    {
        var list = source.ToList();
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static void Increment<K>(this Dictionary<K, int> dictionary, K key, int amount = 1)
    {
        int value;
        dictionary.TryGetValue(key, out value);
        dictionary[key] = value + amount;
    }

    /// <summary>
    /// The value declared after this one; the last wraps to the first.
    /// </summary>
    public static T Next<T>(this T value) where T : struct, Enum
    {
        T[] values = (T[])Enum.GetValues(typeof(T));
        int index = Array.IndexOf(values, value) + 1;
        return values[index % values.Length];
    }

    /// <summary>
    /// MD5 of the UTF-8 text as lowercase hex (the achievements config checksum).
    /// </summary>
    public static string ToHash(this string text)
    {
        using (var md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }
    }
}
