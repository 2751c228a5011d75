using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Fluid.Classes;
using PasswordSafe.Classes;
using PasswordSafe.Encryption;
using PasswordSafe.Xml;
using Xunit;

namespace PasswordSafe.Tests
{
   /// <summary>
   /// The jobs of the safe through its model, with the data file in a temporary folder.
   /// </summary>
   public class SafeTests : IDisposable
   {
      readonly string dir;
      readonly string file;

      public SafeTests()
      {
         dir = Path.Combine(Path.GetTempPath(), "pws-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(dir);
         file = Path.Combine(dir, "passwords.pws");
         typeof(DataReader).GetField("FileName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, file);
      }

      public void Dispose()
      {
         Directory.Delete(dir, true);
      }

      static ListBuilder Model { get { return ListBuilder.Instance; } }

      static PasswordCategory Category(string title)
      {
         return Model.ListBoxCategories.Cast<PasswordCategory>().First(c => c.Title == title);
      }

      static PasswordData NewEntry(PasswordCategory cat, string name, string user, string password)
      {
         PasswordData data = Model.CreateNewPassword(cat);
         foreach (PasswordField f in Model.GetDetails(data, true).OfType<PasswordField>())
         {
            if (f.Title == "Name" || f.Title == "Bank") f.Value = name;
            if (f.Title == "User" || f.Title == "Card Holder") f.Value = user;
            if (f.Title == "Password" || f.Title == "PIN") f.Value = password;
         }
         return data;
      }

      [Fact]
      public void Job1_FirstStartSetsMasterPassword_LaterOnlyItOpens()
      {
         Assert.True(Model.Open("secret"));
         Assert.True(File.Exists(file));
         string[] titles = Model.ListBoxCategories.Cast<PasswordCategory>().Select(c => c.Title).ToArray();
         Assert.Equal(Model.DefaultCategories.Select(i => i.Category.Title).ToArray(), titles);
         Assert.Contains("Web Sites", titles);

         Assert.False(Model.Open("wrong"));
         Assert.True(Model.Open("secret"));
         Assert.Equal(titles.Length, Model.ListBoxCategories.Count);
      }

      [Fact]
      public void Job2_AddCategoryFromTemplates_ItsEntriesList()
      {
         Model.Open("secret");
         int count = Model.ListBoxCategories.Count;
         CategoryListBoxItem template = Model.DefaultCategories.First(i => i.Category.Title == "Bank Cards");
         Model.AddCategory(template.Category.Clone());
         Assert.Equal(count + 1, Model.ListBoxCategories.Count);

         PasswordCategory added = (PasswordCategory) Model.ListBoxCategories[count];
         Assert.Equal("Bank Cards", added.Title);
         NewEntry(added, "My Bank", "Me", "1234");
         NotifyList entries = Model.GetPasswords(added, true);
         Assert.Equal("My Bank", ((PasswordData) entries.Single()).Name);
      }

      [Fact]
      public void Job3_NewEntry_ShowsInListAndKeepsItsValues()
      {
         Model.Open("secret");
         PasswordCategory cat = Category("Web Sites");
         PasswordData data = Model.CreateNewPassword(cat);
         NotifyList details = Model.GetDetails(data, true);
         Assert.False(details.Modified);
         foreach (PasswordField f in details.OfType<PasswordField>()) f.Value = f.Title + "!";
         Assert.True(details.Modified);

         Assert.Contains(data, Model.GetPasswords(cat, true).Cast<PasswordData>());
         Assert.Equal("Name!", data.Name);
         Assert.Equal("User!", data.User);
         Assert.Equal("Password!", data.Password);
         Assert.Equal("E-Mail!", data.EMail);
         Assert.Equal("Url!", data.Url);
         Assert.Equal("Info!", data.Info);
         Assert.Equal(6, Model.GetDetails(data, true).OfType<PasswordField>().Count(f => f.Value == f.Title + "!"));
      }

      [Fact]
      public void Job4_EditField_DeleteEntry()
      {
         Model.Open("secret");
         PasswordCategory cat = Category("E-Mail");
         PasswordData data = NewEntry(cat, "Mail", "me", "old");
         PasswordField password = Model.GetDetails(data, true).OfType<PasswordField>().First(f => f.Title == "Password");
         password.Value = "new";
         Assert.Equal("new", data.Password);

         Model.DeletePassword(data);
         Assert.Empty(Model.GetPasswords(cat, true));
      }

      [Fact]
      public void Job5_DeleteCategory()
      {
         Model.Open("secret");
         PasswordCategory cat = Category("E-Mail");
         Model.DeleteCategory(cat);
         Assert.DoesNotContain(cat, Model.ListBoxCategories.Cast<PasswordCategory>());
         Model.Save();
         Model.Open("secret");
         Assert.DoesNotContain("E-Mail", Model.ListBoxCategories.Cast<PasswordCategory>().Select(c => c.Title));
      }

      [Fact]
      public void Job6_SearchFiltersTheEntriesOfTheCategory()
      {
         Model.Open("secret");
         PasswordCategory cat = Category("Web Sites");
         NewEntry(cat, "Bank", "a", "1");
         NewEntry(cat, "Shop", "b", "2");
         NewEntry(cat, "Forum", "bank-user", "3");
         NotifyList shown = Model.GetPasswords(cat, true);

         Model.Filter("BANK");
         Assert.Equal(new[] { "Bank", "Forum" }, shown.Cast<PasswordData>().Select(d => d.Name).ToArray());
         Model.Filter("");
         Assert.Equal(3, shown.Count);
      }

      [Fact]
      public void Job7_QuitAndStartAgain_AllBack_FileNotPlainText()
      {
         Model.Open("secret");
         NewEntry(Category("Web Sites"), "Example", "someone", "hunter2");
         Model.Save();

         byte[] bytes = File.ReadAllBytes(file);
         foreach (Encoding enc in new[] { Encoding.UTF8, Encoding.Unicode })
         {
            string text = enc.GetString(bytes);
            Assert.DoesNotContain("xml", text);
            Assert.DoesNotContain("hunter2", text);
         }

         Assert.True(Model.Open("secret"));
         PasswordData back = Model.GetPasswords(Category("Web Sites"), true).Cast<PasswordData>().Single();
         Assert.Equal("someone", back.User);
         Assert.Equal("hunter2", back.Password);
      }

      [Fact]
      public void WrongOrNoPassword_OpensNothing_KeepsTheModel()
      {
         Assert.False(Model.Open(""));
         Assert.False(Model.Open(null));
         Assert.False(File.Exists(file));

         Model.Open("secret");
         NewEntry(Category("Web Sites"), "Kept", "u", "p");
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
         Assert.Equal("4111", entry.Values.First(v => v.Key == "number").Text);
         Assert.Equal(xml, SafeDocument.Parse(xml).ToXml());
      }

      [Fact]
      public void Save_KeepsThePreviousFileAsBackupBesideIt()
      {
         Model.Open("secret");
         byte[] first = File.ReadAllBytes(file);
         NewEntry(Category("Web Sites"), "Later", "u", "p");
         Model.Save();

         string bak = Path.Combine(dir, "passwords.bak");
         Assert.Equal(first, File.ReadAllBytes(bak));
         Assert.NotEqual(first, File.ReadAllBytes(file));
      }
   }
}
