/*
 * Encrypts and decrypts strings with a password. The public string methods encode text as UTF-8,
 * hash the password with SHA-256, and pass the bytes to private overloads. Those overloads derive
 * the AES key and IV with Rfc2898DeriveBytes and run CBC through a CryptoStream into a
 * MemoryStream. Ciphertext is carried as Base64. SSS_API.AuthenticateAPI relies on Decrypt
 * returning null instead of throwing.
 */
namespace SG.Algoritma
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    public static class Cipher
    {
        public static string Encrypt(string plainText, string password)
        {
            if (plainText == null)
            {
                return null;
            }

            // A null password is treated as empty, so it still hashes to a full 32-byte value.
            if (password == null)
            {
                password = string.Empty;
            }

            // Get the bytes of the string
            byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(plainText);
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);

            // Hash the password with SHA256
            passwordBytes = SHA256.Create().ComputeHash(passwordBytes);

            byte[] bytesEncrypted = Encrypt(bytesToBeEncrypted, passwordBytes);

            // Base64 grows the output by a third: 5 bytes of text pad to 16 ciphertext bytes,
            // which become 24 characters.
            return Convert.ToBase64String(bytesEncrypted);
        }

        public static string Decrypt(string encryptedText, string password)
        {
            if (encryptedText == null)
            {
                return null;
            }

            if (password == null)
            {
                password = string.Empty;
            }

            // Any failure returns null, such as bad Base64 or a wrong password that breaks padding
            // during decryption.
            try
            {
                // Get the bytes of the string
                byte[] bytesToBeDecrypted = Convert.FromBase64String(encryptedText);
                byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
                passwordBytes = SHA256.Create().ComputeHash(passwordBytes);

                byte[] bytesDecrypted = Decrypt(bytesToBeDecrypted, passwordBytes);

                return Encoding.UTF8.GetString(bytesDecrypted);
            }
            catch
            {
                return null;
            }
        }

        private static byte[] Encrypt(byte[] bytesToBeEncrypted, byte[] passwordBytes)
        {
            byte[] encryptedBytes = null;

            // Set your salt here
            byte[] saltBytes = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

            using (MemoryStream ms = new MemoryStream())
            {
                using (RijndaelManaged AES = new RijndaelManaged())
                {
                    // Key and IV come from one derivation stream, 32 bytes first and then 16.
                    // Decrypt must repeat the same password bytes, salt, iteration count and call
                    // order, or it derives different values.
                    Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);

                    AES.KeySize = 256;
                    AES.BlockSize = 128;

                    AES.Key = key.GetBytes(AES.KeySize / 8);
                    AES.IV = key.GetBytes(AES.BlockSize / 8);

                    AES.Mode = CipherMode.CBC;

                    using (var cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                        // Closing writes the final padded block, so ms.ToArray is read only
                        // afterwards; MemoryStream.ToArray still works on a closed stream.
                        cs.Close();
                    }

                    encryptedBytes = ms.ToArray();
                }
            }

            return encryptedBytes;
        }

        private static byte[] Decrypt(byte[] bytesToBeDecrypted, byte[] passwordBytes)
        {
            byte[] decryptedBytes = null;

            // Set your salt here
            byte[] saltBytes = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

            using (MemoryStream ms = new MemoryStream())
            {
                using (RijndaelManaged AES = new RijndaelManaged())
                {
                    Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);

                    AES.KeySize = 256;
                    AES.BlockSize = 128;
         
                    AES.Key = key.GetBytes(AES.KeySize / 8);
                    AES.IV = key.GetBytes(AES.BlockSize / 8);

                    AES.Mode = CipherMode.CBC;

                    // Decryption also writes into the MemoryStream; a wrong key usually fails at
                    // Close with a padding error, which the public Decrypt catches.
                    using (var cs = new CryptoStream(ms, AES.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                        cs.Close();
                    }

                    decryptedBytes = ms.ToArray();
                }
            }

            return decryptedBytes;
        }
    }
}
