/*
 * Turns a text message into bytes and back, encrypting with Rijndael when a password is given.
 * With a password, Encrypt writes the salted format (mark, random salt, fresh IV, ciphertext) and
 * keeps the result in EncryptedData. Decrypt reads that format or, when the mark is missing, the
 * older unsalted one. With a null or empty password, both methods only convert text with the
 * default encoding.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.IO;

namespace PasswordSafe.Encryption
{
   public static class Encryptor
   {
      static string password;
      static byte[] encrypted;

      // A file starts with this mark, then the salt of its key and its IV; a file without it was
      // written with the old unsalted key and is still read.
      const string Header = "PWS2";
      const int SaltSize = 16;
      const int Iterations = 100000;

      public static string Password { get => password; set => password = value; }
      public static byte[] EncryptedData { get => encrypted; set => encrypted = value; }

      public static byte[] Encrypt(string message, string password)
      {
         if (!string.IsNullOrEmpty(password))
         {
            SymmetricAlgorithm sa = new RijndaelManaged();
            byte[] salt = new byte[SaltSize];
            // A new 16-byte salt on each call makes the same password give a different key for
            // every file.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(salt);
            PasswordToKey(password, salt, sa);
            sa.GenerateIV();
            // UTF-16 encoding, which Decrypt reverses with the same Encoding.Unicode.
            byte[] plain = Encoding.Unicode.GetBytes(message);
            using (MemoryStream ms = new MemoryStream())
            {
               // Layout: 4 ASCII mark bytes, 16 salt bytes, then 16 IV bytes, so the ciphertext
               // starts at offset 36.
               ms.Write(Encoding.ASCII.GetBytes(Header), 0, Header.Length);
               ms.Write(salt, 0, salt.Length);
               ms.Write(sa.IV, 0, sa.IV.Length);
               CryptoStream cs = new CryptoStream(ms, sa.CreateEncryptor(), CryptoStreamMode.Write);
               cs.Write(plain, 0, plain.Length);
               // FlushFinalBlock pads and writes the last block before the memory stream is copied
               // out.
               cs.FlushFinalBlock();
               cs.Close();
               byte[] buffer = ms.ToArray();
               EncryptedData = buffer;
               return buffer;
            }
         }
         else
         {
            return Encoding.Default.GetBytes(message);
         }
      }

      public static string Decrypt(byte[] encrypted, string password)
      {
         if (!string.IsNullOrEmpty(password))
         {
            SymmetricAlgorithm sa = new RijndaelManaged();
            int start = 0;
            // A salted file needs at least 4 + 16 + 16 = 36 bytes and the mark in its first 4
            // bytes. Anything else falls back to the old key, with the ciphertext read from offset
            // 0.
            if (encrypted.Length >= Header.Length + SaltSize + 16 && Encoding.ASCII.GetString(encrypted, 0, Header.Length) == Header)
            {
               byte[] salt = new byte[SaltSize];
               Array.Copy(encrypted, Header.Length, salt, 0, SaltSize);
               PasswordToKey(password, salt, sa);
               byte[] iv = new byte[16];
               Array.Copy(encrypted, Header.Length + SaltSize, iv, 0, iv.Length);
               sa.IV = iv;
               start = Header.Length + SaltSize + iv.Length;
            }
            else
            {
               PasswordToKey(password, sa);
            }

            using (MemoryStream ms = new MemoryStream())
            {
               using (CryptoStream cs = new CryptoStream(ms, sa.CreateDecryptor(), CryptoStreamMode.Write))
               {
                  cs.Write(encrypted, start, encrypted.Length - start);
                  cs.Flush();
                  cs.Close();
               }
               byte[] plain = ms.ToArray();
               return Encoding.Unicode.GetString(plain, 0, plain.Length);
            }
         }
         else
         {
            string message = Encoding.Default.GetString(encrypted, 0, encrypted.Length);
            int xmlStart = message.IndexOf("<?xml");
            // Text before an XML declaration is cut off; a declaration at index 0, or none at all
            // (-1), leaves the text as it is.
            if (xmlStart > 0) message = message.Substring(xmlStart);
            return message;
         }
      }

      private static void PasswordToKey(string password, byte[] salt, SymmetricAlgorithm sa)
      {
         // PBKDF2 with SHA-256 and 100000 iterations yields 32 bytes, so the cipher runs as
         // AES-256 with 128-bit blocks.
         using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(password, salt, Iterations, HashAlgorithmName.SHA256))
         {
            sa.BlockSize = 128;
            sa.Key = kdf.GetBytes(32);
         }
      }

      // The unsalted key of files written before the header; only read, never written.
      private static void PasswordToKey(string password, SymmetricAlgorithm sa)
      {
         HashAlgorithm ha = new MD5CryptoServiceProvider();
         byte[] key = ha.ComputeHash(Encoding.UTF8.GetBytes(password));
         // MD5 gives 16 bytes, so the block size becomes 128 bits, and the same 16 bytes serve as
         // both key and IV.
         sa.BlockSize = key.Length * 8;
         sa.Key = key;
         sa.IV = key;
      }


   }


}
