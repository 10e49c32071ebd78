using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Match data travels as base64 of zlib-compressed JSON text.
/// </summary>
public static class NetworkUtils
{
    /// <summary>
    /// Compresses text into base64 of its zlib bytes.
    /// </summary>
    public static string Compress(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        using (MemoryStream output = new MemoryStream())
        {
            using (ZLibStream zlib = new ZLibStream(output, CompressionLevel.Optimal))
            {
                zlib.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(output.ToArray());
        }
    }

    /// <summary>
    /// Turns base64 of zlib bytes, as Compress makes them, back into the text.
    /// </summary>
    public static string Decompress(string compressed)
    {
        byte[] bytes = Convert.FromBase64String(compressed);
        using (MemoryStream input = new MemoryStream(bytes))
        using (ZLibStream zlib = new ZLibStream(input, CompressionMode.Decompress))
        using (StreamReader reader = new StreamReader(zlib, Encoding.UTF8))
        {
            return reader.ReadToEnd();
        }
    }

    public static string DecodeBase64(string encoded)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
    }
}
