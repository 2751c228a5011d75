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

      public static string Password { get => password; set => password = value; }
      public static byte[] EncryptedData { get => encrypted; set => encrypted = value; }

      public static byte[] Encrypt(string message, string password)
      {
         if (!string.IsNullOrEmpty(password))
         {
            SymmetricAlgorithm sa = new RijndaelManaged();
            PasswordToKey(password, sa);
            byte[] plain = Encoding.Unicode.GetBytes(message);
            using (MemoryStream ms = new MemoryStream())
            {
               CryptoStream cs = new CryptoStream(ms, sa.CreateEncryptor(), CryptoStreamMode.Write);
               cs.Write(plain, 0, plain.Length);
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
            PasswordToKey(password, sa);

            using (MemoryStream ms = new MemoryStream())
            {
               using (CryptoStream cs = new CryptoStream(ms, sa.CreateDecryptor(), CryptoStreamMode.Write))
               {
                  cs.Write(encrypted, 0, encrypted.Length);
                  cs.Flush();
                  cs.Close();
               }
               byte[] plain = ms.ToArray();
               string message = Encoding.Unicode.GetString(plain, 0, plain.Length);
               return message;
            }
         }
         else
         {
            string message = Encoding.Default.GetString(encrypted, 0, encrypted.Length);
            int xmlStart = message.IndexOf("<?xml");
            if (xmlStart > 0) message = message.Substring(xmlStart);
            return message;
         }
      }

      private static void PasswordToKey(string password, SymmetricAlgorithm sa)
      {
         HashAlgorithm ha = new MD5CryptoServiceProvider();
         byte[] key = ha.ComputeHash(Encoding.UTF8.GetBytes(password));
         sa.BlockSize = key.Length * 8;
         sa.Key = key;
         sa.IV = key;
      }


   }


}
