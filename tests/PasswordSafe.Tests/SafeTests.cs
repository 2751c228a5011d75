/*
 * Checks the safe model's master-password rules, the encrypted XML file format and the backup,
 * working on the shared model and the redirected data file. Each test opens the model with a
 * password, changes entries and saves. It then reads the bytes on disk back through Encryptor and
 * SafeDocument, or compares them with bytes read earlier.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PasswordSafe.Classes;
using PasswordSafe.Encryption;
using PasswordSafe.Xml;
using Xunit;

namespace PasswordSafe.Tests
{
   /// <summary>
   /// The rules the jobs rest on: the master password, the file format and the backup.
   /// </summary>
   public class SafeTests : SafeFolder
   {
      [Fact]
      public void WrongOrNoPassword_OpensNothing_KeepsTheModel()
      {
         // Neither an empty nor a null password may create the file, whereas the later tests read
         // the file right after a successful Open, so a real password does write one.
         Assert.False(Model.Open(""));
         Assert.False(Model.Open(null));
         Assert.False(File.Exists(file));

         Model.Open("secret");
         NewEntry(Category("Web Sites"), "Kept", "u", "p");
         // Passwords are case-sensitive, and the failed Open must leave the unsaved entry Kept in
         // memory.
         Assert.False(Model.Open("Secret"));
         Assert.Equal("Kept", ((PasswordData) Model.GetPasswords(Category("Web Sites"), true)[0]).Name);
      }

      [Fact]
      public void FileFormat_RoundTrip_KeysAndFieldTypes()
      {
         Model.Open("secret");
         PasswordData data = NewEntry(Category("Bank Cards"), "<B&k>", "Ünï", "p\"w'");
         data.Values["number"] = "4111";
         Model.Save();

         string xml = Encryptor.Decrypt(File.ReadAllBytes(file), "secret");
         SafeDocument doc = SafeDocument.Parse(xml);
         CategoryElement cards = doc.Categories.First(c => c.Title == "Bank Cards");
         Assert.Equal(FieldType.Int, cards.Fields.First(f => f.Key == "number").Type);
         Assert.Contains(cards.Fields, f => f.Type == FieldType.Separator && f.Key == null);
         EntryElement entry = cards.Entries.Single();
         Assert.Equal("<B&k>", entry.Values.First(v => v.Key == "name").Text);
         Assert.Equal("Ünï", entry.Values.First(v => v.Key == "user").Text);
         Assert.Equal("4111", entry.Values.First(v => v.Key == "number").Text);
         // Parsing and serializing again must reproduce the decrypted text exactly, so the escaped
         // <, &, quotes and non-ASCII letters all round-trip.
         Assert.Equal(xml, SafeDocument.Parse(xml).ToXml());
      }

      [Fact]
      public void Save_KeepsThePreviousFileAsBackupBesideIt()
      {
         Model.Open("secret");
         byte[] first = File.ReadAllBytes(file);
         NewEntry(Category("Web Sites"), "Later", "u", "p");
         Model.Save();

         Assert.Equal(first, File.ReadAllBytes(Path.Combine(dir, "passwords.bak")));
         Assert.NotEqual(first, File.ReadAllBytes(file));
      }

      [Fact]
      public void Save_SaltsEachFile_AndStillOpensAnOldUnsaltedOne()
      {
         Model.Open("secret");
         byte[] first = File.ReadAllBytes(file);
         Model.Save();
         // Saving unchanged data still changes the bytes, which shows a fresh salt on each save.
         Assert.NotEqual(first, File.ReadAllBytes(file));

         // a file written with the old key: the MD5 of the password as key and IV
         byte[] key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("secret"));
         // Encoding.Unicode is UTF-16, so the decrypted XML is encrypted again as UTF-16 bytes
         // under the old key to build a file in the old form.
         byte[] plain = Encoding.Unicode.GetBytes(Encryptor.Decrypt(first, "secret"));
         using (RijndaelManaged aes = new RijndaelManaged { Key = key, IV = key })
            File.WriteAllBytes(file, aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
         Assert.False(Model.Open("Secret"));
         Assert.True(Model.Open("secret"));
      }
   }
}
