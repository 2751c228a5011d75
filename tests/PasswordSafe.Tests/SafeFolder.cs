/*
 * Gives each test its own temporary folder and points the safe's data file into it before the test
 * body runs. The constructor creates a uniquely named folder under the system temp path and writes
 * the file path into DataReader's private static FileName by reflection. Dispose deletes that
 * folder with everything in it. The helpers reach the shared ListBuilder and fill a new entry's
 * fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using PasswordSafe.Classes;
using Xunit;

namespace PasswordSafe.Tests
{
   /// <summary>
   /// Points the data file into a fresh temporary folder for each test; the safe's model is one
   /// instance, so the tests run one after the other.
   /// </summary>
   [Collection("safe")]
   public abstract class SafeFolder : IDisposable
   {
      protected readonly string dir;
      protected readonly string file;

      protected SafeFolder()
      {
         dir = Path.Combine(Path.GetTempPath(), "pws-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(dir);
         file = Path.Combine(dir, "passwords.pws");
         // FileName is static, so this path holds until the next test's constructor replaces it.
         typeof(DataReader).GetField("FileName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, file);
      }

      public virtual void Dispose()
      {
         Directory.Delete(dir, true);
      }

      protected static ListBuilder Model { get { return ListBuilder.Instance; } }

      protected static PasswordCategory Category(string title)
      {
         return Model.ListBoxCategories.Cast<PasswordCategory>().First(c => c.Title == title);
      }

      protected static PasswordData NewEntry(PasswordCategory cat, string name, string user, string password)
      {
         PasswordData data = Model.CreateNewPassword(cat);
         foreach (PasswordField f in Model.GetDetails(data, true).OfType<PasswordField>())
         {
            // Categories title their fields differently, so both titles are matched, and fields
            // with any other title are left untouched.
            if (f.Title == "Name" || f.Title == "Bank") f.Value = name;
            if (f.Title == "User" || f.Title == "Card Holder") f.Value = user;
            if (f.Title == "Password" || f.Title == "PIN") f.Value = password;
         }
         return data;
      }
   }
}
