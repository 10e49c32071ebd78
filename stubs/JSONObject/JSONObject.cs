// Stand-in for the Unity "JSONObject" library (outside code); System.Text.Json does the parsing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    /// <summary>
    /// Whole numbers keep their exact value here (useInt), as n is only a float.
    /// </summary>
    public long i;
    public bool useInt;
    public bool b;

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT)
            list = new List<JSONObject>();
        if (t == Type.OBJECT)
            keys = new List<string>();
    }

    public JSONObject(float f)
    {
        type = Type.NUMBER;
        n = f;
    }

    /// <summary>
    /// Parses JSON text; text that is not JSON gives a NULL object, as in the library.
    /// </summary>
    public JSONObject(string json)
    {
        if (string.IsNullOrEmpty(json))
            return;

        JsonDocumentOptions options = new JsonDocumentOptions()
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json, options))
            {
                Fill(document.RootElement);
            }
        }
        catch (JsonException e)
        {
            Console.WriteLine("JSONObject: improper JSON: " + e.Message);
        }
    }

    public static JSONObject Create(string json)
    {
        return new JSONObject(json);
    }

    public static JSONObject CreateStringObject(string value)
    {
        JSONObject obj = new JSONObject();
        obj.type = Type.STRING;
        obj.str = value;
        return obj;
    }

    static JSONObject CreateInt(long value)
    {
        JSONObject obj = new JSONObject(value);
        obj.useInt = true;
        obj.i = value;
        return obj;
    }

    static JSONObject CreateBool(bool value)
    {
        JSONObject obj = new JSONObject();
        obj.type = Type.BOOL;
        obj.b = value;
        return obj;
    }

    void Fill(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                list = new List<JSONObject>();
                keys = new List<string>();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    JSONObject child = new JSONObject();
                    child.Fill(property.Value);
                    keys.Add(property.Name);
                    list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    JSONObject child = new JSONObject();
                    child.Fill(item);
                    list.Add(child);
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                long whole;
                if (element.TryGetInt64(out whole))
                {
                    useInt = true;
                    i = whole;
                    n = whole;
                }
                else
                {
                    n = (float)element.GetDouble();
                }
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = element.GetBoolean();
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    public bool IsNull { get { return type == Type.NULL; } }
    public bool IsArray { get { return type == Type.ARRAY; } }

    public JSONObject this[string name]
    {
        get { return GetField(name); }
    }

    public JSONObject this[int index]
    {
        get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
    }

    public JSONObject GetField(string name)
    {
        if (type == Type.OBJECT)
        {
            int index = keys.IndexOf(name);
            if (index >= 0)
                return list[index];
        }
        return null;
    }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys.Contains(name);
    }

    public bool HasFields(string[] names)
    {
        if (type != Type.OBJECT)
            return false;
        foreach (string name in names)
        {
            if (!keys.Contains(name))
                return false;
        }
        return true;
    }

    // The ref getters leave the field as it was when the name is absent.

    public bool GetField(ref int field, string name)
    {
        JSONObject obj = GetField(name);
        if (obj == null)
            return false;
        field = obj.useInt ? (int)obj.i : (int)obj.n;
        return true;
    }

    public bool GetField(ref float field, string name)
    {
        JSONObject obj = GetField(name);
        if (obj == null)
            return false;
        field = obj.n;
        return true;
    }

    public bool GetField(ref string field, string name)
    {
        JSONObject obj = GetField(name);
        if (obj == null)
            return false;
        field = obj.str;
        return true;
    }

    public bool GetField(ref bool field, string name)
    {
        JSONObject obj = GetField(name);
        if (obj == null)
            return false;
        field = obj.b;
        return true;
    }

    public void AddField(string name, int value)
    {
        AddField(name, CreateInt(value));
    }

    public void AddField(string name, bool value)
    {
        AddField(name, CreateBool(value));
    }

    public void AddField(string name, string value)
    {
        AddField(name, CreateStringObject(value));
    }

    /// <summary>
    /// Makes this an object if it is not one yet (array items get their index as key); a null
    /// value is not added, as in the library.
    /// </summary>
    public void AddField(string name, JSONObject value)
    {
        if (value == null)
            return;

        if (type != Type.OBJECT)
        {
            keys = new List<string>();
            if (type == Type.ARRAY)
            {
                for (int index = 0; index < list.Count; index++)
                    keys.Add(index.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                list = new List<JSONObject>();
            }
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(value);
    }

    /// <summary>
    /// Appends to this array, making this an array first if needed; a null item is not added.
    /// </summary>
    public void Add(JSONObject item)
    {
        if (item == null)
            return;

        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            keys = null;
            if (list == null)
                list = new List<JSONObject>();
        }
        list.Add(item);
    }

    public void Add(string item)
    {
        Add(CreateStringObject(item));
    }

    public void RemoveField(string name)
    {
        if (type != Type.OBJECT)
            return;
        int index = keys.IndexOf(name);
        if (index >= 0)
        {
            keys.RemoveAt(index);
            list.RemoveAt(index);
        }
    }

    public JSONObject Copy()
    {
        JSONObject copy = new JSONObject();
        copy.type = type;
        copy.str = str;
        copy.n = n;
        copy.i = i;
        copy.useInt = useInt;
        copy.b = b;
        if (list != null)
        {
            copy.list = new List<JSONObject>();
            foreach (JSONObject item in list)
                copy.list.Add(item.Copy());
        }
        if (keys != null)
            copy.keys = new List<string>(keys);
        return copy;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        Print(builder);
        return builder.ToString();
    }

    void Print(StringBuilder builder)
    {
        switch (type)
        {
            case Type.STRING:
                PrintString(builder, str ?? "");
                break;
            case Type.NUMBER:
                if (useInt)
                    builder.Append(i.ToString(CultureInfo.InvariantCulture));
                else
                    builder.Append(n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                builder.Append(b ? "true" : "false");
                break;
            case Type.OBJECT:
                builder.Append('{');
                for (int index = 0; index < list.Count; index++)
                {
                    if (index > 0)
                        builder.Append(',');
                    PrintString(builder, keys[index]);
                    builder.Append(':');
                    list[index].Print(builder);
                }
                builder.Append('}');
                break;
            case Type.ARRAY:
                builder.Append('[');
                for (int index = 0; index < list.Count; index++)
                {
                    if (index > 0)
                        builder.Append(',');
                    list[index].Print(builder);
                }
                builder.Append(']');
                break;
            default:
                builder.Append("null");
                break;
        }
    }

    static void PrintString(StringBuilder builder, string value)
    {
        builder.Append(JsonSerializer.Serialize(value, PrintOptions));
    }

    static readonly JsonSerializerOptions PrintOptions = new JsonSerializerOptions
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    public static implicit operator bool(JSONObject obj)
    {
        return obj != null;
    }
}
