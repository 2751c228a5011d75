using System.Collections.Generic;

namespace PocketShopping
{
    public class NotifyItemBase
    {
        /// <summary>
        /// Находит или задает список в котором находится этот элемент
        /// </summary>
        public NotifyList List { get; set; }

        /// <summary>
        /// Выполняет пометку на модификацию всего
        /// </summary>
        public void Modify()
        {
            // Has no effect until the item is added to a NotifyList, since List is set only there.
            if (List != null)
                List.Modified = true;
        }
    }
}
