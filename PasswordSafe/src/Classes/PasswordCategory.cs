/*
 * Holds one category of the safe in memory and converts it to and from its XML element. FromXml
 * builds each entry from its EntryElement's key/text pairs, and ToXml writes them back in the same
 * shape. A category therefore keeps its title, read-only flag, fields and values across a save and
 * a load. Clone copies only the title, the flag and the field list, which gives an empty category.
 */
using System.Collections.Generic;
using Fluid.Classes;
using PasswordSafe.Xml;

namespace PasswordSafe.Classes
{
   /// <summary>
   /// A category of the safe: its title, its field definitions and its password entries.
   /// </summary>
   public class PasswordCategory : NotifyItemBase
   {
      #region fields ********************************************************
      private List<FieldElement> fields = new List<FieldElement>();
      private List<PasswordData> passwords = new List<PasswordData>();
      #endregion

      #region public properties *********************************************
      public string Title { get; set; }
      public bool ReadOnly { get; set; }
      public List<FieldElement> Fields { get { return fields; } }
      public List<PasswordData> Passwords { get { return passwords; } }
      #endregion

      /// <summary>
      /// Adding an entry that is already present does nothing, so each entry appears once.
      /// </summary>
      public void Add(PasswordData data)
      {
         if (!passwords.Contains(data)) passwords.Add(data);
      }

      public void Remove(PasswordData data)
      {
         passwords.Remove(data);
      }

      /// <summary>
      /// A new empty category with the same title and fields (used to add a template).
      /// </summary>
      public PasswordCategory Clone()
      {
         PasswordCategory cat = new PasswordCategory();
         cat.Title = Title;
         cat.ReadOnly = ReadOnly;
         // Passwords are not copied, so the new category starts with no entries.
         cat.fields.AddRange(fields);
         return cat;
      }

      public static PasswordCategory FromXml(CategoryElement element)
      {
         PasswordCategory cat = new PasswordCategory();
         cat.Title = element.Title;
         cat.ReadOnly = element.ReadOnly;
         cat.fields.AddRange(element.Fields);
         foreach (EntryElement entry in element.Entries)
         {
            PasswordData data = new PasswordData();
            foreach (ValueElement value in entry.Values)
            {
               data.Values[value.Key] = value.Text;
            }
            // The entry is attached only by assigning its Category; no call here puts it into
            // passwords directly.
            data.Category = cat;
         }
         return cat;
      }

      public CategoryElement ToXml()
      {
         CategoryElement element = new CategoryElement();
         element.Title = Title;
         element.ReadOnly = ReadOnly;
         element.Fields.AddRange(fields);
         foreach (PasswordData data in passwords)
         {
            EntryElement entry = new EntryElement();
            // Writes one ValueElement per key, holding the key and its text; this is the shape
            // FromXml reads back into data.Values.
            foreach (string key in data.Values.AllKeys)
            {
               entry.Values.Add(new ValueElement { Key = key, Text = data.Values[key] });
            }
            element.Entries.Add(entry);
         }
         return element;
      }
   }
}
