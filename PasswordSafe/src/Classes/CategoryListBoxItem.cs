namespace PasswordSafe.Classes
{
   /// <summary>
   /// A row of the template picker: a template category and whether it is marked as taken.
   /// </summary>
   public class CategoryListBoxItem
   {
      private PasswordCategory category;

      public CategoryListBoxItem(PasswordCategory category)
      {
         this.category = category;
      }

      public PasswordCategory Category { get { return category; } }

      public bool IsUsed { get; set; }
   }
}
