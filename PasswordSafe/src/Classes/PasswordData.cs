/*
 * Holds one password entry as named strings in a NameValueCollection, read through one property
 * per key, and ties the entry to a PasswordCategory. GetUser and GetPassword return empty strings
 * where a key is absent.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Fluid.Classes;

namespace PasswordSafe.Classes
{
   [System.Serializable()]
   public class PasswordData : NotifyItemBase
   {
      #region fields ********************************************************
      private PasswordCategory category;
      #endregion

      #region public properties *********************************************
      /// <summary>
      /// Name reads through Values and the others read the field directly; both reach the same
      /// collection, whose indexer returns null for a missing key.
      /// </summary>
      public string Name { get { return Values["name"]; } }
      public string User { get { return values["user"]; } }
      public string Password { get { return values["password"]; } }
      public string EMail { get { return values["email"]; } }
      public string Url { get { return values["url"]; } }
      public string Info { get { return values["info"]; } }
      public PasswordCategory Category
      {
         get { return category; }
         set
         {
            // Setting the same category again does nothing. Otherwise the entry is removed from
            // the old category before it is added to the new one, and a null on either side skips
            // that call.
            if (category != value)
            {
               if (category != null) category.Remove(this);
               category = value;
               if (category != null) category.Add(this);
            }
         }
      }
      #endregion

      public NameValueCollection Values { get { return this.values; } }

      internal string GetUser()
      {
         return this.User ?? string.Empty;
      }
      internal string GetPassword()
      {
         return this.Password ?? string.Empty;
      }

      NameValueCollection values = new NameValueCollection();
   }
}
