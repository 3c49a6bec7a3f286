using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Cyronex.Utils
{
  /// <summary>
  /// Encrypts stored passwords with AES under a key built into the program, so the application
  /// and the scheduler service read each other's files. The text is Base64 of the IV and the
  /// cipher text.
  /// </summary>
  public static class CryptoUtils
  {
    private static readonly byte[] key =
    {
      0x4d, 0x58, 0x72, 0x65, 0x70, 0x6f, 0x72, 0x74, 0x2d, 0x63, 0x66, 0x67, 0x2d, 0x6b, 0x65, 0x79,
      0x91, 0x3a, 0x5c, 0xe7, 0x08, 0xb2, 0x6d, 0x14, 0xf3, 0x2e, 0x87, 0xc9, 0x50, 0x1b, 0xa6, 0x7d
    };

    /// <summary>
    /// Null or "" gives "".
    /// </summary>
    public static string EncryptAes(string plainText)
    {
      if (string.IsNullOrEmpty(plainText))
        return "";
      using (Aes aes = Aes.Create())
      using (var output = new MemoryStream())
      {
        aes.Key = key;
        output.Write(aes.IV, 0, aes.IV.Length);
        using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
        {
          byte[] data = Encoding.UTF8.GetBytes(plainText);
          crypto.Write(data, 0, data.Length);
        }
        return Convert.ToBase64String(output.ToArray());
      }
    }

    /// <summary>
    /// Null or "" gives ""; text not made by EncryptAes throws.
    /// </summary>
    public static string DecryptAes(string cipherText)
    {
      if (string.IsNullOrEmpty(cipherText))
        return "";
      byte[] data = Convert.FromBase64String(cipherText);
      using (Aes aes = Aes.Create())
      {
        aes.Key = key;
        byte[] iv = new byte[aes.BlockSize / 8];
        Array.Copy(data, iv, iv.Length);
        aes.IV = iv;
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
          return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
      }
    }
  }
}
