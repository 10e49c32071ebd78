/// <summary>
/// Random strings of the 62 ASCII letters and digits, drawn with UnityEngine.Random; Network uses
/// them for new device credentials.
/// </summary>
public static class MiscUtils
{
    private const string CHARACTERS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

    public static string RandomString(int length)
    {
        var chars = new char[length];
        for (int i = 0; i < length; i++)
        {
            chars[i] = CHARACTERS[UnityEngine.Random.Range(0, CHARACTERS.Length)];
        }
        return new string(chars);
    }
}
