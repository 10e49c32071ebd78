/// <summary>
/// Loads the JSON config text resource through Load and hands out its sections and custom string
/// values; every getter reads the field Load sets, so Load must run first.
/// </summary>
public class Config
{
    public bool isInitialized;

    private JSONObject data;

    public void Load()
    {
        data = new JSONObject(SafeUtils.LoadResourceTextfile("Data/config"));
        isInitialized = true;
    }

    public string GetCustom(string key)
    {
        return data["custom"][key].str;
    }

    public int GetCustomInt(string key)
    {
        // int.Parse throws when the custom value is not a plain integer: "12" gives 12, but "1.5"
        // throws.
        return int.Parse(GetCustom(key));
    }

    public bool ContainsCustomKey(string key)
    {
        return data["custom"].HasField(key);
    }

    public JSONObject GetArenasConfig()
    {
        return data["arenas"];
    }

    public JSONObject GetInappConfig()
    {
        return data["inapps"];
    }

    public JSONObject GetSafePricesConfig()
    {
        return data["safe_prices"];
    }

    public JSONObject GetSafeContentConfig()
    {
        return data["safe_content"];
    }
}
