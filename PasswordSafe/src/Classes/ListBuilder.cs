using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Fluid.Classes;
using Fluid.Controls;
using PasswordSafe.Encryption;
using PasswordSafe.Properties;
using PasswordSafe.Xml;

namespace PasswordSafe.Classes
{
   /// <summary>
   /// Owner of the model: the user's categories, the lists shown by the pages, and the loading
   /// and saving of the encrypted database.
   /// </summary>
   public class ListBuilder
   {
      static ListBuilder instance;
      public static ListBuilder Instance
      {
         get
         {
            if (instance == null) instance = new ListBuilder();
            return instance;
         }
      }

      NotifyList categories = new NotifyList();
      PasswordCategory currentCategory;
      NotifyList currentPasswords;

      /// <summary>
      /// The user's categories; the same instance for the whole run.
      /// </summary>
      public NotifyList ListBoxCategories { get { return categories; } }

      /// <summary>
      /// True when the safe holds changes that are not saved yet.
      /// </summary>
      public bool Modified { get; set; }

      /// <summary>
      /// Opens the safe with the master password. Without a database a new safe is made from
      /// Resources.Categories and saved encrypted. Returns false for an empty or wrong password.
      /// </summary>
      public bool Open(string password)
      {
         if (string.IsNullOrEmpty(password)) return false;
         byte[] data = DataReader.ReadData();
         SafeDocument doc;
         try
         {
            string xml = data != null ? Encryptor.Decrypt(data, password) : Resources.Categories;
            doc = SafeDocument.Parse(xml);
         }
         catch (CryptographicException)
         {
            return false;
         }
         catch (InvalidOperationException)
         {
            return false;
         }
         Encryptor.Password = password;
         categories.Clear();
         foreach (CategoryElement element in doc.Categories)
         {
            categories.Add(PasswordCategory.FromXml(element));
         }
         categories.Modified = false;
         Modified = false;
         if (data == null) Save();
         return true;
      }

      /// <summary>
      /// Writes the safe encrypted with the master password; the old file becomes the backup.
      /// </summary>
      public void Save()
      {
         SafeDocument doc = new SafeDocument();
         foreach (object o in categories)
         {
            PasswordCategory cat = o as PasswordCategory;
            if (cat != null) doc.Categories.Add(cat.ToXml());
         }
         DataReader.WriteData(Encryptor.Encrypt(doc.ToXml(), Encryptor.Password));
         Modified = false;
      }

      /// <summary>
      /// The template categories of a new safe, for the category picker.
      /// </summary>
      public List<CategoryListBoxItem> DefaultCategories
      {
         get
         {
            List<CategoryListBoxItem> list = new List<CategoryListBoxItem>();
            foreach (CategoryElement element in SafeDocument.Parse(Resources.Categories).Categories)
            {
               CategoryListBoxItem item = new CategoryListBoxItem(PasswordCategory.FromXml(element));
               item.IsUsed = categories.OfType<PasswordCategory>().Any(c => c.Title == element.Title);
               list.Add(item);
            }
            return list;
         }
      }

      public void AddCategory(PasswordCategory category)
      {
         categories.Add(category);
         Modified = true;
      }

      public void DeleteCategory(PasswordCategory category)
      {
         categories.Remove(category);
         Modified = true;
      }

      public PasswordData CreateNewPassword(PasswordCategory category)
      {
         if (category == null || category.ReadOnly) return null;
         PasswordData data = new PasswordData();
         data.Category = category;
         Modified = true;
         return data;
      }

      public void DeletePassword(PasswordData data)
      {
         if (data == null) return;
         data.Category = null;
         Modified = true;
      }

      /// <summary>
      /// The rows of the details page: one per field of the entry's category, a separator as a
      /// group header.
      /// </summary>
      public NotifyList GetDetails(PasswordData data, bool editable)
      {
         NotifyList list = new NotifyList();
         PasswordCategory category = data.Category;
         foreach (FieldElement field in category.Fields)
         {
            if (field.Type == FieldType.Separator)
               list.Add(new GroupHeader(field.Title ?? string.Empty));
            else
               list.Add(new PasswordField(field, data, editable && !category.ReadOnly));
         }
         list.Modified = false;
         return list;
      }

      /// <summary>
      /// The entries of a category, sorted by name when asked; this list is the one Filter narrows.
      /// </summary>
      public NotifyList GetPasswords(PasswordCategory category, bool sorted)
      {
         currentCategory = category;
         currentPasswords = new NotifyList();
         foreach (PasswordData data in GetEntries(category, sorted))
         {
            currentPasswords.Add(data);
         }
         currentPasswords.Modified = false;
         return currentPasswords;
      }

      /// <summary>
      /// Keeps in the current entries list those whose name, user or url holds the text.
      /// </summary>
      public void Filter(string text)
      {
         if (currentPasswords == null) return;
         bool mod = currentPasswords.Modified;
         currentPasswords.RaiseListChangedEvents = false;
         currentPasswords.Clear();
         foreach (PasswordData data in GetEntries(currentCategory, true))
         {
            if (string.IsNullOrEmpty(text) || Contains(data.Name, text) || Contains(data.User, text) || Contains(data.Url, text))
               currentPasswords.Add(data);
         }
         currentPasswords.RaiseListChangedEvents = true;
         currentPasswords.ResetBindings();
         currentPasswords.Modified = mod;
      }

      static bool Contains(string value, string text)
      {
         return value != null && value.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
      }

      static List<PasswordData> GetEntries(PasswordCategory category, bool sorted)
      {
         List<PasswordData> list = new List<PasswordData>(category.Passwords);
         if (sorted) list.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
         return list;
      }
   }
}
