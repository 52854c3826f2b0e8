// Stand-in for the platform SDK's MTPlatformEnc: a reversible encoding of our own (UTF-8 bytes XOR a
// fixed key, then Base64) and a SHA-256 hash (lower-case hex), as the purchase-check protocol uses them.
using System;
using System.Security.Cryptography;
using System.Text;

public static class MTPlatformEnc
{
    static readonly byte[] key = Encoding.UTF8.GetBytes("gyro-stand-in-key");

    static byte[] Xor(byte[] data)
    {
        for (int i = 0; i < data.Length; i++) data[i] ^= key[i % key.Length];
        return data;
    }

    public static string Encrypt(string plain)
    {
        return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(plain ?? "")));
    }

    public static string Decrypt(string cipher)
    {
        if (string.IsNullOrEmpty(cipher)) return "";
        return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(cipher)));
    }

    public static string GenerateHash(string input)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input ?? ""))).ToLowerInvariant();
    }
}
