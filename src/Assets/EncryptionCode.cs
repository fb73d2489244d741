/*
 * Converts strings to and from a transport form. Encrypt DES-encrypts the UTF-8 bytes of a string
 * with a fixed key and IV and returns Base64. Decrypt reverses that, except when the Base64 text
 * contains a fixed marker substring: then the decoded bytes are gunzipped and read as UTF-8 with
 * no DES step. EncryptionRank and DecryptionRank are a separate pair. They shorten and restore
 * rank JSON by swapping seven quoted field names for the keys "a" to "g", and six fixed artstr
 * values for the letters h to m.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.IO.Compression;
using UnityEngine;

public class EncryptionCode
{
    /// <summary>
    /// 加密
    /// </summary>
    public static string Encrypt(string originalValue)
    {
        // Key and IV are the UTF-8 bytes of these constants. DES takes exactly 8 bytes for each,
        // so each constant must stay 8 single-byte characters or setting Key/IV throws. Decrypt
        // repeats both values, and the two places must change together.
        const string key = "KEY_HERE";
        //必须是8位长的字符串
        const string vector = "IV__HERE";
        // With the provider's default CBC mode and PKCS7 padding, the output is whole 8-byte
        // blocks. A 5-byte input becomes 8 bytes (12 Base64 characters), and an 8-byte input
        // becomes 16 bytes (24 characters).
        using (var desProvider = new DESCryptoServiceProvider
        {
            Key = Encoding.UTF8.GetBytes(key),
            IV = Encoding.UTF8.GetBytes(vector)
        })
        {
            using (var cryptoTransform = desProvider.CreateEncryptor())
            {
                // A null originalValue throws here. An empty string still produces one full
                // padding block.
                var array = Encoding.UTF8.GetBytes(originalValue);
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform,
                        CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(array, 0, array.Length);
                        // FlushFinalBlock writes the padded last block. Without it, memoryStream
                        // would lack the final partial block and Decrypt would fail.
                        cryptoStream.FlushFinalBlock();
                    }

                    // ToArray still works after disposing the CryptoStream has closed
                    // memoryStream.
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
        }
    }

    /// <summary>
    /// 解密
    /// </summary>
    public static string Decrypt(string zippedString)
    {
        // Null or empty input returns an empty string. Any other input must be valid Base64, or
        // FromBase64String throws FormatException.
        if (string.IsNullOrEmpty(zippedString) || zippedString.Length==0)
            return string.Empty;
        byte[] _byte = Convert.FromBase64String(zippedString);
        // The marker is tested on the Base64 text, not on the decoded bytes. A match sends the
        // bytes through Decompress instead of DES.
        if (zippedString.Contains("H4sIAAAAAAA"))
            return Encoding.UTF8.GetString(Decompress(_byte));
        const string key = "KEY_HERE";// 密钥
        const string vector = "IV__HERE";// 8位字符
        using (DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider
        {
            Key = Encoding.UTF8.GetBytes(key),
            IV = Encoding.UTF8.GetBytes(vector)
        })
        {
            using (ICryptoTransform transform = desProvider.CreateDecryptor())
            {
                byte[] array = Convert.FromBase64String(zippedString);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                    {
                        cs.Write(array, 0, array.Length);
                        // Padding is checked and removed here, so a wrong key or IV, or altered
                        // ciphertext, can throw CryptographicException instead of returning text.
                        cs.FlushFinalBlock();
                    }
                    return Encoding.UTF8.GetString(ms.ToArray());

                }
            }
        }
    }
    private static byte[] Compress(byte[] rawData)
    {
        MemoryStream ms = new MemoryStream();
        // leaveOpen is true so ms stays usable after Close. Close flushes the gzip trailer, which
        // makes ToArray return a complete stream.
        GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Compress, true);
        compressedzipStream.Write(rawData, 0, rawData.Length);
        compressedzipStream.Close();
        return ms.ToArray();
    }
    /// <summary>
    /// Reads until Read returns 0, so the output size need not be known in advance. For example,
    /// 2500 output bytes arrive in reads of at most 1024 bytes each.
    /// </summary>
    private static byte[] Decompress(byte[] zippedData)
    {
        MemoryStream ms = new MemoryStream(zippedData);
        GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Decompress);
        MemoryStream outBuffer = new MemoryStream();
        byte[] block = new byte[1024];
        while (true)
        {
            int bytesRead = compressedzipStream.Read(block, 0, block.Length);
            if (bytesRead <= 0)
                break;
            else
                outBuffer.Write(block, 0, bytesRead);
        }
        compressedzipStream.Close();
        return outBuffer.ToArray();
    }
    public static string EncryptionRank(string str)
    {
        // Field names are replaced first, so the artstr value replacements that follow match the
        // already renamed "b" key. Only exact quoted keys followed directly by a colon are
        // matched.
        str = str.Replace("\"nickname\":", "\"a\":").Replace("\"artstr\":", "\"b\":")
        .Replace("\"pvpScore\":", "\"c\":").Replace("\"answerScore\":", "\"d\":")
        .Replace("\"endlessScore\":", "\"e\":").Replace("\"level\":", "\"f\":").Replace("\"iconpath\":", "\"g\":")
        .Replace("\"b\":\"少林\"", "\"b\":\"h\"").Replace("\"b\":\"星宿\"", "\"b\":\"i\"").Replace("\"b\":\"天山\"", "\"b\":\"j\"").Replace("\"b\":\"明教\"", "\"b\":\"k\"").Replace("\"b\":\"慕容\"", "\"b\":\"l\"").Replace("\"b\":\"丐帮\"", "\"b\":\"m\"");
        return str;
    }
    public static string DecryptionRank(string str)
    {
        try
        {
            // Mirrors EncryptionRank, with keys restored before values. For example,
            // {"a":"x","b":"h"} becomes {"nickname":"x","artstr":"少林"}. Any "a": to "g": key
            // anywhere in the text is renamed.
            str = str.Replace("\"a\":", "\"nickname\":").Replace("\"b\":", "\"artstr\":")
        .Replace("\"c\":", "\"pvpScore\":").Replace("\"d\":", "\"answerScore\":")
        .Replace("\"e\":", "\"endlessScore\":").Replace("\"f\":", "\"level\":").Replace("\"g\":", "\"iconpath\":")
        .Replace("\"artstr\":\"h\"", "\"artstr\":\"少林\"").Replace("\"artstr\":\"i\"", "\"artstr\":\"星宿\"").Replace("\"artstr\":\"j\"", "\"artstr\":\"天山\"").Replace("\"artstr\":\"k\"", "\"artstr\":\"明教\"")
        .Replace("\"artstr\":\"l\"", "\"artstr\":\"慕容\"").Replace("\"artstr\":\"m\"", "\"artstr\":\"丐帮\"");
        }
        catch { }
        // A null str throws inside the try, the empty catch swallows it, and null is returned.
        return str;
    }
}
