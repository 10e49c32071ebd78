using System;
using System.Collections.Generic;

public static class JSONExtensions
{
    /// <summary>
    /// A JSON array of the items; without a converter each item is saved as its string.
    /// </summary>
    public static JSONObject FromEnumerable<T>(this IEnumerable<T> items, Func<T, JSONObject> toJson)
    {
        JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
        foreach (T item in items)
        {
            json.Add(toJson != null ? toJson(item) : JSONObject.CreateStringObject(item.ToString()));
        }
        return json;
    }

    /// <summary>
    /// Adds the strings of a JSON array; an absent array adds nothing.
    /// </summary>
    public static void ToCollection(this ICollection<string> collection, JSONObject json)
    {
        if (json == null)
            return;

        foreach (JSONObject item in json.list)
        {
            collection.Add(item.str);
        }
    }

    /// <summary>
    /// A JSON object with the enum names as keys.
    /// </summary>
    public static JSONObject FromDictionary<TEnum>(this Dictionary<TEnum, int> dictionary) where TEnum : struct, Enum
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        foreach (KeyValuePair<TEnum, int> pair in dictionary)
        {
            json.AddField(pair.Key.ToString(), pair.Value);
        }
        return json;
    }

    /// <summary>
    /// Sets the counts saved by FromDictionary; keys absent from the JSON keep their values.
    /// </summary>
    public static void ToEnumDictionary<TEnum>(this Dictionary<TEnum, int> dictionary, JSONObject json) where TEnum : struct, Enum
    {
        if (json == null)
            return;

        for (int i = 0; i < json.keys.Count; i++)
        {
            JSONObject value = json.list[i];
            dictionary[Enum.Parse<TEnum>(json.keys[i])] = value.useInt ? (int)value.i : (int)value.n;
        }
    }
}
