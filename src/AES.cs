/*
 * Encrypts strings to bytes and back with AES, using one key and IV held in static fields that
 * every call shares. CreateKeyProvider writes a fresh random key and IV to files.
 * LoadKeyProviderFromResources must run before Encrypt or Decrypt, which throw
 * ArgumentNullException while either field is null or empty.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class AES
{
    static byte[] Key;

    static byte[] IV;

    //从Resources 加载AES 密钥，资源路径path是相对路径
    public static void LoadKeyProviderFromResources(string path)
    {
        // path is joined directly to the asset names, so it needs its own trailing separator, e.g.
        // "Keys/" gives "Keys/AES_KEY"; a missing asset makes Load return null, and the .bytes
        // access then throws.
        TextAsset tex_Key = Resources.Load<TextAsset>(path + "AES_KEY");
        TextAsset tex_IV = Resources.Load<TextAsset>(path + "AES_IV");
        Key = tex_Key.bytes;
        IV = tex_IV.bytes;
        Resources.UnloadAsset(tex_Key);
        Resources.UnloadAsset(tex_IV);
    }

    public static void CreateKeyProvider()
    {
        var aesMeta = new AesCryptoServiceProvider();
        // A new provider starts with a random key and IV, so each call writes a different pair,
        // and data encrypted under an earlier pair can't be decrypted once the new pair is loaded.
        File.WriteAllBytes(Application.dataPath + "/AES_KEY.txt", aesMeta.Key);
        File.WriteAllBytes(Application.dataPath + "/AES_IV.txt", aesMeta.IV);
    }

    public static byte[] Encrypt(string plainText)
    {

        // An empty string is rejected with the same exception as null.
        if (plainText == null || plainText.Length <= 0) throw new ArgumentNullException("plainText");
        if (Key == null || Key.Length <= 0)
        {
            throw new ArgumentNullException("Key");
        }
        if (IV == null || IV.Length <= 0)
        {
            throw new ArgumentNullException("IV");
        }


        byte[] encrypted;

        using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }
                    // ToArray runs after the writer's using block has closed, which flushes the
                    // final padded block through the CryptoStream; read any earlier, the array
                    // would lack that block.
                    encrypted = msEncrypt.ToArray();
                }
            }
        }
        // Return the encrypted bytes from the memory stream. 
        return encrypted;
    }

    public static string Decrypt(byte[] cipherText)
    {
        if (cipherText == null || cipherText.Length <= 0)
            throw new ArgumentNullException("cipherText");
        if (Key == null || Key.Length <= 0)
        {
            throw new ArgumentNullException("Key");
        }
        if (IV == null || IV.Length <= 0)
        {
            throw new ArgumentNullException("IV");
        }
        string plaintext = null;
        using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;
            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }

        return plaintext;

    }

}
