/*
 * Encrypts and decrypts strings with DES. Both the 8-byte key and the 8-byte IV are cut from the
 * secret's UTF-8 bytes, so Crypt and Decrypt need the same secret to round-trip.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class KeyChainCrypto
{
    /// <summary>
    /// The key takes the secret's bytes front to back and the IV takes them back to front, each
    /// padded by repeating an end byte. For the secret "abc" the key is a,b,c,c,c,c,c,c and the IV
    /// is c,b,a,a,a,a,a,a.
    /// </summary>
    private static void GetKeys(string secret, out byte[] key, out byte[] iv)
    {
        byte[] array = Encoding.UTF8.GetBytes(secret);

        key = new byte[8];
        iv = new byte[8];

        for (int i = 0; i < key.Length; i++)
        {
            if (array.Length <= i)
            {
                key[i] = array[array.Length - 1];
            }
            else
            {
                key[i] = array[i];
            }
        }

        for (int i = 0; i < iv.Length; i++)
        {
            if (array.Length - 1 - i < 0)
            {
                iv[i] = array[0];
            }
            else
            {
                iv[i] = array[array.Length - 1 - i];
            }
        }
    }

    public static string Crypt(string text, string secret)
    {
        byte[] key;
        byte[] iv;

        GetKeys(secret, out key, out iv);

        var des = DES.Create();
        var encryptor = des.CreateEncryptor(key, iv);

        // Decrypt mirrors this step: it takes Base64 in and gives UTF-16 text out.
        byte[] inputByteArray = Encoding.Unicode.GetBytes(text);
        byte[] result = encryptor.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);

        return Convert.ToBase64String(result);

    }

    public static string Decrypt(string text, string secret)
    {
        byte[] key;
        byte[] iv;

        GetKeys(secret, out key, out iv);

        var des = DES.Create();
        var encryptor = des.CreateDecryptor(key, iv);

        byte[] inputByteArray = Convert.FromBase64String(text);
        byte[] result = encryptor.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);

        return Encoding.Unicode.GetString(result);
    }
}
