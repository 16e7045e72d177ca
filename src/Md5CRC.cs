/*
 * Computes MD5 digests as lowercase hex strings, either of a byte array or of a whole file read
 * into memory. For a missing file, or a FileNotFoundException while opening it, the file overload
 * logs the problem and returns an empty string.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// MD5 CRC int
/// </summary>
public class Md5CRC
{

    /// <summary>
    /// MD5 哈希字节数组
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string Md5HashCode(byte[] data)
    {
        //创建一个加密服务提供者
        MD5 md5 = new MD5CryptoServiceProvider();
        //通过md5对象的一个方法进行加密，返回加密后的数据 
        byte[] b1 = md5.ComputeHash(data);
        StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < b1.Length; i++)
        {
            // The x2 format gives two lowercase hex digits per byte and keeps leading zeros, so
            // byte 0x0A becomes 0a and the 16 digest bytes always give 32 characters.
            sb.Append(b1[i].ToString("x2"));
        }
        string str = BitConverter.ToString(b1);
        str = str.Replace("-", string.Empty);
        str = str.ToLower();
        return sb.ToString();
    }

    /// <summary>
    /// get file md5 code 
    /// </summary>
    /// <param name="filepath"></param>
    /// <returns></returns>
    public static string Md5HashCode(string filepath)
    {
        UnityEngine.Debug.Log("file path  = " + filepath);
        if (!System.IO.File.Exists(filepath))
        {
            UnityEngine.Debug.Log("文件不存在 ：" + filepath);
            return string.Empty;
        }

        try
        {
            FileStream file = new FileStream(filepath, FileMode.Open);
            // The whole file is buffered in one array before hashing, so memory use grows with the
            // file size.
            int len = (int)file.Length;
            byte[] data = new byte[len];
            file.Read(data, 0, len);
            file.Close();
            return Md5HashCode(data);
        }
        catch (FileNotFoundException e)
        {
            // Only FileNotFoundException is handled here; other IO exceptions propagate to the
            // caller.
            UnityEngine.Debug.Log("Md5 FileNotFoundException: " + e.Message);
            return string.Empty;
        }
    }
}
