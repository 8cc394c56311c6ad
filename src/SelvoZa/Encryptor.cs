/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, using a 256-bit key derived from the
 * password once in the constructor and a fixed initialization vector. Both methods share that key
 * and IV, so text from Encrypt decrypts only with an instance built from the same password.
 * Ciphertext travels as Base64, and failures are rethrown as NewException.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SelvoZa
{
    internal class Encryptor
{
    private readonly Rfc2898DeriveBytes _DeriveBytes;
    private readonly byte[] _InitVectorBytes;
    private readonly byte[] _KeyBytes;
    private const string InitVector = "IV_PLACEHOLDER16";
    private const int PasswordIterations = 1000;
    private const string SaltValue = "SALT_VALUE_PLACEHOLDER";

    public Encryptor(string password)
    {
        var passwordBytes = Encoding.UTF8.GetBytes(password);
        var saltBytes = Encoding.UTF8.GetBytes(SaltValue);
        _DeriveBytes = new Rfc2898DeriveBytes(passwordBytes, saltBytes, PasswordIterations);
        _InitVectorBytes = Encoding.UTF8.GetBytes(InitVector);
        // GetBytes(32) yields a 32-byte key, which selects AES-256 key size; the derivation runs
        // once per instance rather than per call.
        _KeyBytes = _DeriveBytes.GetBytes(32);
    }

    public string Decrypt(string encryptedText)
    {
        byte[] inputBuffer;
        try
        {
            // Text that is not valid Base64 fails here, before any decryption starts.
            inputBuffer = Convert.FromBase64String(encryptedText);
        }
        catch (FormatException ex)
        {
            throw new NewException($"Error in Decrypting the Configuration file: {ex.Message}", ex);
        }
        var rijndaelManaged = new RijndaelManaged
        {
            Mode = CipherMode.CBC
        };
        string s;
        try
        {
            using (ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(_KeyBytes, _InitVectorBytes))
            {
                using (var ms = new MemoryStream(inputBuffer))
                {
                    using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        // Removing padding only shortens the data, so a buffer the size of the
                        // ciphertext always fits the plaintext; for example, 32 ciphertext bytes
                        // from 20 bytes of text leave bytesRead at 20.
                        var output = new byte[inputBuffer.Length];
                        var bytesRead = 0;
                        int read;
                        // Read may return fewer bytes than asked, so the loop continues until it
                        // returns zero.
                        while ((read = cs.Read(output, bytesRead, output.Length - bytesRead)) > 0)
                        {
                            bytesRead += read;
                        }
                        s = Encoding.UTF8.GetString(output, 0, bytesRead);
                    }
                }
            }
        }
        catch (CryptographicException ex)
        {
            s = string.Empty;
            // A wrong password or damaged ciphertext usually shows up here as a padding error.
            throw new NewException($"Error in Decrypting the Configuration file: {ex.Message}", ex);
        }

        return s;
    }

    public string Encrypt(string plainText)
    {
        string s;
        var bytes = Encoding.UTF8.GetBytes(plainText);
        var rijndaelManaged = new RijndaelManaged
        {
            Mode = CipherMode.CBC
        };
        try
        {
            using (ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(_KeyBytes, _InitVectorBytes))
            {
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(bytes, 0, bytes.Length);
                        // FlushFinalBlock pads and writes the last block before ms.ToArray; for
                        // example, 5 bytes of text become 16 cipher bytes and 24 Base64
                        // characters.
                        cs.FlushFinalBlock();
                        s = Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
        }
        catch (CryptographicException ex)
        {
            s = string.Empty;
            throw new NewException($"Error in Encrypting the Configuration file: {ex.Message}", ex.InnerException);
        }

        return s;
    }
}
}
