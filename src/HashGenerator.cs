using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 digests and the catalogue's two-way cipher (AES with the app's own key). Both write lowercase
/// hex, so their output holds none of the query's or the rows' separators.
/// </summary>
public class HashGenerator {
    private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("catalogue cipher key"));
    private static readonly byte[] iv = System.Security.Cryptography.MD5.HashData(key);

    public static string MD5(string txt) {
        return Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(txt)));
    }

    public static string Encrypt(string txt) {
        using(Aes aes = Aes.Create()) {
            aes.Key = key;
            return Convert.ToHexStringLower(aes.EncryptCbc(Encoding.UTF8.GetBytes(txt), iv));
        }
    }

    public static string Decrypt(string txt) {
        using(Aes aes = Aes.Create()) {
            aes.Key = key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromHexString(txt), iv));
        }
    }
}
