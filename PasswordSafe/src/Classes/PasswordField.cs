using Fluid.Classes;
using PasswordSafe.Xml;

namespace PasswordSafe.Classes
{
   /// <summary>
   /// A row of the details page: one field of a password entry. Setting Value writes it into the
   /// entry and marks the details list and the safe as modified.
   /// </summary>
   public class PasswordField : NotifyItemBase
   {
      private FieldElement definition;
      private PasswordData data;
      private bool editable;

      public PasswordField(FieldElement field, PasswordData data, bool editable)
      {
         this.definition = field;
         this.data = data;
         this.editable = editable;
      }

      public string Title { get { return definition.Title; } }
      public FieldType Type { get { return definition.Type; } }
      public bool Editable { get { return editable; } }
      public PasswordData Data { get { return data; } }

      public string Value
      {
         get { return data.Values[definition.Key] ?? string.Empty; }
         set
         {
            if (value != Value)
            {
               data.Values[definition.Key] = value;
               Modify();
               ListBuilder.Instance.Modified = true;
            }
         }
      }
   }
}
